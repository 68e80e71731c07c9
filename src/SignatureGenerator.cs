using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Signs a request body for the X-Signature header: the lower-case hex HMAC-SHA1 of the UTF-8 body
/// under the given key.
/// </summary>
public static class SignatureGenerator
{
    public static string getSignature(string data, string key)
    {
        using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
    }
}
