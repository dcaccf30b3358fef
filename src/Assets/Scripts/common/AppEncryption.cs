/*
 * Encrypts and decrypts strings with AES under a key stretched from a password. EncryptString
 * returns Base64 of the IV followed by the ciphertext, and DecryptString needs that exact layout
 * and the same password.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class AppEncryption
{
	// 暗号化
	public static string EncryptString( string source, string pass )
	{
		// key, ivを作成
		RijndaelManaged aes = new RijndaelManaged();
		
		byte[] key, iv;
		// The defaults are a 256-bit key and a 128-bit block, so this yields 32 key bytes and 16
		// IV bytes; only the key is kept here.
		GenerateKeyFromPassword(pass, aes.KeySize, out key, aes.BlockSize, out iv);
		
		aes.Key = key;
		aes.GenerateIV();	// IVは暗号化ごとに作り、暗号文の先頭に付ける
		
		// 文字列を暗号化
		byte[] source_bytes = Encoding.UTF8.GetBytes(source);
		
		ICryptoTransform transform = aes.CreateEncryptor();
		byte[] destination_bytes = transform.TransformFinalBlock(source_bytes, 0, source_bytes.Length);
		transform.Dispose();
		
		// With the defaults, a 5-byte input pads to 16 cipher bytes, plus 16 IV bytes gives 32
		// bytes, or 44 Base64 characters.
		return Convert.ToBase64String(aeBinary.AddByteList(aes.IV, destination_bytes));
	}
	
	// 復号化
	public static string DecryptString( string source, string pass )
	{
		RijndaelManaged aes = new RijndaelManaged();
		
		byte[] key, iv;
		GenerateKeyFromPassword(pass, aes.KeySize, out key, aes.BlockSize, out iv);

		aes.Key = key;
		
		// 文字列を復号 (先頭はIV)
		byte[] source_bytes = Convert.FromBase64String(source);
		// The derived iv only supplies a buffer of block length; its contents are overwritten by
		// the stored IV.
		Array.Copy(source_bytes, iv, iv.Length);
		aes.IV = iv;
		
		ICryptoTransform transform = aes.CreateDecryptor();
		// Skips the IV prefix; a wrong password or altered data typically throws here on the
		// padding check.
		byte[] destination_bytes = transform.TransformFinalBlock(source_bytes, iv.Length, source_bytes.Length - iv.Length);
		transform.Dispose();
		
		return Encoding.UTF8.GetString(destination_bytes); 
	}
	
	// Passwordから Key, IV を作成
	private static void GenerateKeyFromPassword( string pass, int key_size, out byte[] key, int iv_size, out byte[] iv )
	{
		byte[] salt = Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
	
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(pass, salt);
	
		// Both sides must use the same password, salt and count to derive an identical key.
		deriveBytes.IterationCount = 1000;
	
		key = deriveBytes.GetBytes(key_size / 8);
		iv  = deriveBytes.GetBytes(iv_size / 8);
	}
}
