/*
 * Computes the MD5 of a string's encoded bytes, by default UTF-8, as 32 lowercase hex characters,
 * two per hash byte.
 */
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace aeHash {
    public class aeMD5
    {
		public aeMD5(){}
		public static string ConvertToString(string text)
		{
			return ConvertToString(text , Encoding.UTF8);
		}
		public static string ConvertToString(string text , Encoding encode)
		{
			MD5 _md5 = MD5.Create();
	        byte[] bytes = encode.GetBytes(text);
	        byte[] hashBytes = _md5.ComputeHash(bytes);
	        _md5.Clear();

	        StringBuilder sb = new StringBuilder();
	        foreach (byte hashByte in hashBytes) sb.Append(hashByte.ToString("x2"));

	        return sb.ToString();
		}
    }
}
