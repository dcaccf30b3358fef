/*
 * Keeps one transfer ID cached in static fields and stored as a BinaryWriter string in a file
 * under Application.persistentDataPath. GetID reads the file lazily, once. SaveID updates both the
 * cache and the file. Delete removes the file and clears the cache, but leaves m_has_loaded true,
 * so a later GetID returns null without reading the disk.
 */
using UnityEngine;
using System.IO;

public class AppTransferID : aeBase 
{
	public const int MAX_DIGITS = 16;	// 引き継ぎ番号桁数

	private const string ID_FILE_NAME= "__transfer_id";

	private static string	m_transfer_id;
	private static bool		m_has_loaded = false;

	public static void SaveID( string transfer_id )
	{
		m_transfer_id = transfer_id;

		string file_path = Application.persistentDataPath + "/" + ID_FILE_NAME;

		FileStream stream = new FileStream(file_path, FileMode.OpenOrCreate, FileAccess.Write);
		BinaryWriter writer = new BinaryWriter(stream);

		writer.Flush();

		writer.Write(m_transfer_id);

		writer.Close();

		stream.Close();


		aeDebug.Log("SaveID");

		m_has_loaded = true;
	}
	
	public static void Delete()
	{
		string file_path = Application.persistentDataPath + "/" + ID_FILE_NAME;

		if( File.Exists(file_path ) == true )
		{
			File.Delete( file_path );
		}

		m_transfer_id = null;
	}

	public static string GetID()
	{
		if( m_has_loaded == false ) Load();

		return m_transfer_id;
	}
	
	private static void Load()
	{
		string file_path = Application.persistentDataPath + "/" + ID_FILE_NAME;

		if( File.Exists( file_path ) == true )
		{
			FileStream stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader(stream);

			m_transfer_id = reader.ReadString();

			aeDebug.Log("take_over_id loaded");
			reader.Close();

			stream.Close();
		}

		m_has_loaded = true;
	}

	public static bool IsActive()
	{
		string transfer_id = GetID();
		// Only an ID of exactly MAX_DIGITS characters counts, so a 15- or 17-character value is
		// inactive.
		return (transfer_id != null && transfer_id.Length == MAX_DIGITS);
	}
}
