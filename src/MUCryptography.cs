/*
 * Symmetric encryption helpers built on two lazily created static cipher objects. The Rijndael
 * path derives its key and IV once from a fixed password and salt. As a result, EncryptBytes,
 * DecryptBytes and their string variants share one key and IV, and each output decrypts with the
 * matching Decrypt method. Strings are UTF-8, and results are plain Base64 or a URL-safe Base64
 * form. The AES path builds its key from a constant and draws a fresh IV on each call.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class MUCryptography
{
	static private readonly string password = "PASSWORD_PLACEHOLDER";
	static private readonly byte[] salt = Encoding.UTF8.GetBytes ("SALT_PLACEHOLDER");

	static private RijndaelManaged _rijndael = null;
	static private RijndaelManaged rijndael {
		get {
			if (_rijndael==null) {
				_rijndael = new RijndaelManaged ();
				byte[] key;
				byte[] iv;
				// With RijndaelManaged's default 256-bit key and 128-bit block, this asks for 32
				// key bytes and 16 IV bytes.
				GenerateKeyFromPassword (password, _rijndael.KeySize, out key, _rijndael.BlockSize, out iv);
				_rijndael.Key = key;
				_rijndael.IV = iv;
			}
			return _rijndael;
		}
	}

	private const string ck = "AES_KEY_PLACEHOLDER";
	static private AesManaged _aes = null;
	static private AesManaged aes {
		get {
			if (_aes==null) {
				AesManaged aesManaged = new AesManaged ();

				aesManaged.BlockSize = 128;
				aesManaged.KeySize = 256;
				aesManaged.Mode = CipherMode.CBC;
				aesManaged.Padding = PaddingMode.PKCS7;

				// Takes the constant's UTF-8 bytes, truncated to 32 or filled out with zero bytes.
				byte[] key = new byte[32];
				byte[] cList = System.Text.Encoding.UTF8.GetBytes(ck);
				for(int i=0;i<key.Length;i++) {
					if (i<cList.Length) {
						key[i] = cList[i];
					}else{
						key[i] = 0;
					}
				}
				aesManaged.Key = key;
				aesManaged.GenerateIV();
				_aes = aesManaged;
			}
			return _aes;
		}
	}

	static void GenerateKeyFromPassword (string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
	{
		Rfc2898DeriveBytes valueBytes = new Rfc2898DeriveBytes (password, salt);
		valueBytes.IterationCount = 1000;
		// Key and IV come from one PBKDF2 stream in that order, so swapping the two GetBytes calls
		// would change both values.
		key = valueBytes.GetBytes (keySize / 8);
		iv = valueBytes.GetBytes (blockSize / 8);
	}

	public static byte[] EncryptBytes(string sourceString)
	{
		byte[] sourceBytes = Encoding.UTF8.GetBytes (sourceString);
		return EncryptBytes (sourceBytes);
	}
	public static byte[] EncryptBytes(byte[] bytes)
	{
		ICryptoTransform transform = rijndael.CreateEncryptor ();
		byte[] encryptedBytes = transform.TransformFinalBlock (bytes, 0, bytes.Length);
		transform.Dispose ();
		return encryptedBytes;
	}

	// Base64 url 안전 문자열로 변환.
	public static string Base64UrlFromBase64(string base64) {
		// Drops trailing padding and swaps the two characters that aren't URL-safe.
		return base64.TrimEnd (new char[]{'='}).Replace ('+', '-').Replace ('/', '_');
	}

	// Base64 url 안전 문자열에서 변환.
	public static string Base64FromBase64Url(string base64Url) {
		var encoded = base64Url.Replace ('_', '/').Replace ('-', '+');
		// Restores padding from the length: 6 characters leaves remainder 2 and gets "==";
		// remainder 0 needs none.
		switch (base64Url.Length % 4)  {
		case 2: encoded += "=="; break;
		case 3: encoded += "="; break;
		}
		return encoded;
	}

	public static string EncryptBase64UrlString( string sourceString )
	{
		return Base64UrlFromBase64( Convert.ToBase64String (EncryptBytes(sourceString)) );
	}

	public static string DecryptBase64UrlString( string sourceString )
	{
		return DecryptString (Convert.FromBase64String (Base64FromBase64Url(sourceString)));
	}

	public static string EncryptString(string sourceString)
	{
		return Convert.ToBase64String (EncryptBytes(sourceString));
	}

	public static string DecryptString(byte[] sourceBytes)
	{
		ICryptoTransform transform = rijndael.CreateDecryptor ();
		byte[] decryptedBytes = transform.TransformFinalBlock (sourceBytes, 0, sourceBytes.Length);
		transform.Dispose ();
		return Encoding.UTF8.GetString (decryptedBytes);
	}

	public static byte[] DecryptBytes(byte[] sourceBytes)
	{
		ICryptoTransform transform = rijndael.CreateDecryptor ();
		byte[] decryptedBytes = transform.TransformFinalBlock (sourceBytes, 0, sourceBytes.Length);
		transform.Dispose ();
		return decryptedBytes;
	}

	public static string DecryptString(string sourceString)
	{
		byte[] sourceBytes = Convert.FromBase64String (sourceString);
		return DecryptString (sourceBytes);
	}

	public static string AesEncryptString(string sourceString)	//utf8
	{
		// Output is the Base64 of the 16-byte IV followed by the ciphertext, so a decryptor reads
		// the IV from the first block.
		aes.GenerateIV ();
		ICryptoTransform transform = aes.CreateEncryptor (aes.Key, aes.IV);
		byte[] sourceBytes = Encoding.UTF8.GetBytes (sourceString);
		byte[] encryptedBytes = transform.TransformFinalBlock (sourceBytes, 0, sourceBytes.Length);
		transform.Dispose ();

		byte[] encryptedBytesWithIV = new byte[aes.IV.Length + encryptedBytes.Length];
		Array.Copy(aes.IV, encryptedBytesWithIV, aes.IV.Length);
		Array.Copy(encryptedBytes, 0, encryptedBytesWithIV, aes.IV.Length, encryptedBytes.Length);

		return Convert.ToBase64String (encryptedBytesWithIV);
	}
}
