/*
 * Converts text between UTF-8 strings and Base64; ToBase64 encodes a string's UTF-8 bytes and
 * FromBase64 reverses it.
 */
using UnityEngine;
using System;
using System.Text;

public class AppBase64Encode
{
	public static string FromBase64(string base64_text)
	{
		byte[] 	text_bytes = Convert.FromBase64String(base64_text);
		return Encoding.UTF8.GetString(text_bytes);
	}

	public static string ToBase64(string utf8_text)
	{
		byte[] text_bytes = Encoding.UTF8.GetBytes (utf8_text);
		return Convert.ToBase64String (text_bytes);
	}
}
