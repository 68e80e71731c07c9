/*
 * Derives a 16-byte key by hashing the UTF-8 bytes of source with SHA-1 and keeping the first 16
 * of the 20 digest bytes.
 */
#pragma warning disable 1591
using System;
using System.Security.Cryptography;
using System.Text;

public static class EncryptionKey
{
	public static byte[] encryptionKey(string source)
	{
		byte[] bytes = new UTF8Encoding().GetBytes(source);
		HashAlgorithm hashAlgorithm = new SHA1Managed();
		byte[] array = hashAlgorithm.ComputeHash(bytes);
		byte[] array2 = new byte[16];
		Buffer.BlockCopy(array, 0, array2, 0, 16);
		return array2;
	}
}
