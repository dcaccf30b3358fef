/*
 * Converts objects to and from XML strings with XmlSerializer, passing the text through UTF-8
 * bytes in a memory stream in both directions.
 */
using UnityEngine;
using System.Text;
using System.Xml;
using System.Xml.Serialization; 
using System.IO;

public class AppXMLHelper : aeBase
{
	public static T DeserializeObject<T>(string str) where T:aeBase
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		MemoryStream stream = new MemoryStream(StringToUTF8ByteArray(str));
		XmlReaderSettings settings = new XmlReaderSettings();
		// With no resolver the reader loads no external resources such as external DTDs or
		// entities.
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(stream, settings);
		// "as T" yields null instead of throwing when the result is not a T.
		T obj = serializer.Deserialize(reader) as T;
		return obj;
	}

	/// <summary>
	/// The serializer is built for T, while the argument is typed only as object.
	/// </summary>
	public static string SerializeObject<T>(object input_object)
	{
		string XmlizedString = null;
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(T));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xs.Serialize( xmlTextWriter, input_object );
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return XmlizedString;
	}
	private static string UTF8ByteArrayToString(byte [] characters)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		string str = encoding.GetString(characters);
		return str;
	}
	private static byte [] StringToUTF8ByteArray(string str)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte [] array = encoding.GetBytes(str);
		return array;
	}

}
