/// <summary>
/// Holds the HTTP method names GET and POST as string constants.
/// </summary>
public static class URLRequestMethod
{
	
	public const string GET="GET";
	public const string POST="POST";
}
