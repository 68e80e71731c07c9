using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts stored values. EncryptString is keyed on the current player id, EncryptPlayerId on a
/// fixed key (the id has to be read back before it is known). Both are deterministic: the same
/// text under the same key always gives the same Base64 text, so rows can be found and replaced
/// by their encrypted id. The IV is a MAC of the plain text, checked again on decryption, so text
/// that is not this helper's output under the current key is told apart.
/// </summary>
public static class EncryptionHelper
{
	/// <summary>
	/// Raised when a value that has the form of ciphertext fails to decrypt under the current key.
	/// </summary>
	public static event Action DecryptionFailed;

	/// <summary>
	/// Raised by CheckAndSetPlayerId with the new id; the handler re-encrypts the stored data and
	/// calls SetPlayerId itself.
	/// </summary>
	public static event Action<string> PlayerIdChanged;

	private static string playerId = string.Empty;

	private static readonly byte[] playerIdKey = EncryptionKey.encryptionKey("playerIdKey");

	public static string EncryptString(string text)
	{
		return encrypt(text, dataKey());
	}

	/// <summary>
	/// Text that does not decrypt is returned unchanged.
	/// </summary>
	public static string DecryptString(string text)
	{
		return decrypt(text, dataKey());
	}

	public static string EncryptPlayerId(string id)
	{
		return encrypt(id, playerIdKey);
	}

	public static string DecryptPlayerId(string id)
	{
		return decrypt(id, playerIdKey);
	}

	/// <summary>
	/// Sets the id the data key is made from, raising nothing.
	/// </summary>
	public static void SetPlayerId(string id)
	{
		playerId = id;
	}

	public static string getPlayerId()
	{
		return playerId;
	}

	/// <summary>
	/// A different id raises PlayerIdChanged, or is set at once when nobody listens.
	/// </summary>
	public static void CheckAndSetPlayerId(string id)
	{
		if (id == playerId)
		{
			return;
		}
		if (PlayerIdChanged != null)
		{
			PlayerIdChanged(id);
		}
		else
		{
			playerId = id;
		}
	}

	public static string CreateUniqueString()
	{
		return Guid.NewGuid().ToString("N");
	}

	private static byte[] dataKey()
	{
		return EncryptionKey.encryptionKey("dataKey" + playerId);
	}

	private static byte[] mac(byte[] key, byte[] plain)
	{
		byte[] iv = new byte[16];
		Buffer.BlockCopy(HMACSHA256.HashData(key, plain), 0, iv, 0, 16);
		return iv;
	}

	private static string encrypt(string text, byte[] key)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		byte[] plain = Encoding.UTF8.GetBytes(text);
		byte[] iv = mac(key, plain);
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			byte[] cipher = aes.EncryptCbc(plain, iv);
			byte[] output = new byte[iv.Length + cipher.Length];
			Buffer.BlockCopy(iv, 0, output, 0, iv.Length);
			Buffer.BlockCopy(cipher, 0, output, iv.Length, cipher.Length);
			return Convert.ToBase64String(output);
		}
	}

	private static string decrypt(string text, byte[] key)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		byte[] input = new byte[text.Length];
		int length;
		if (!Convert.TryFromBase64String(text, input, out length) || length < 32 || length % 16 != 0)
		{
			return text;
		}
		byte[] iv = new byte[16];
		Buffer.BlockCopy(input, 0, iv, 0, 16);
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(input, 16, length - 16), iv);
				if (CryptographicOperations.FixedTimeEquals(mac(key, plain), iv))
				{
					return Encoding.UTF8.GetString(plain);
				}
			}
		}
		catch (CryptographicException)
		{
		}
		if (DecryptionFailed != null)
		{
			DecryptionFailed();
		}
		return text;
	}
}
