/// <summary>
/// Contract for a button that supplies up, down and disabled state objects, and that callers
/// position and scale.
/// </summary>
public interface ButtonMaker
{
	object up
	{
		[Boo.Lang.DuckTyped]
		get;
	}
	object down
	{
		[Boo.Lang.DuckTyped]
		get;
	}
	object disabled
	{
		[Boo.Lang.DuckTyped]
		get;
	}
	void setPosition(double x, double y);
	void setScale(double scale);
}
