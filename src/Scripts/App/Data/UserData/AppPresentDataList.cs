/*
 * Keeps a list of presents in a local text file and turns JSON data into changes to that list.
 * Every read goes through GetPresentList, which parses the whole file into AppPresentData objects.
 * Every write goes through Save, which rewrites the whole file from an in-memory list. Updates
 * therefore load the list, change it in memory, then save it all back. All working members are
 * static, so no state is kept between calls except the file at GetPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

using LitJson;

public class AppPresentDataList : aeBase {

	const string	SAVE_FILE_NAME	= "PresentList";

	public AppPresentDataList(){
	}

	//===========================================================
	// <P>プレゼントリストを取得</P>
	// @return プレゼントリスト
	//===========================================================
	public static List<AppPresentData> GetPresentList() {
		List<AppPresentData>	present_list = new List<AppPresentData>();

		string	local_path	= GetPath();
		
		// A missing file gives an empty list rather than an error; the file first appears after
		// any Save.
		if( !File.Exists( local_path ) ){
			return present_list;
		}

		string	string_data	= GetPresentDataString();

		// Save writes every record ending in ',' with no newline, so the last piece is the "\n"
		// added by GetPresentDataString.
		string[] split_data	= string_data.Split( new char[]{ ',' } );

		if( split_data == null ){
			return present_list;
		}

		for( int index = 0 ; index < split_data.Length ; index ++ ){

			string[] split_param	= split_data[ index ].Split( new char[]{ ':' } );

			// Records must have exactly six ':'-separated fields; the trailing "\n" piece and
			// malformed records are skipped. The note is URI-escaped, so "3:1:20:5:a%3Ab:D" keeps
			// six fields although the note is "a:b".
			if( split_param.Length != 6 ){
				continue;
			}
			
			// int.Parse throws on a non-numeric field instead of skipping that record.
			present_list.Add( new AppPresentData( int.Parse( split_param[ 0 ] ), int.Parse( split_param[ 1 ] ), int.Parse( split_param[ 2 ] ), int.Parse( split_param[ 3 ] ), System.Uri.UnescapeDataString( split_param[ 4 ] ), split_param[ 5 ] ) );
		}
		
		return present_list;
	}

	//================================================================================
	// <P>セーブ用の文字列を取得</P>
	//================================================================================
	static string GetPresentDataString() {
		string	save_data	= string.Empty;
		
		StreamReader	file_reader	= new StreamReader( GetPath(), Encoding.UTF8 );
		string			buffer_data;
		
		//１行ずつ最後までループコピー
		while( ( buffer_data = file_reader.ReadLine() ) != null ){
			// ReadLine strips line endings, so each line, including the last, gets "\n" appended.
			save_data	+= buffer_data + "\n";
		}
		
		//ストリームを閉じる
		file_reader.Close();

		return save_data;
	}

	//================================================================================
	// <P>プレゼントリストをセーブします</P>
	//================================================================================
	public static void SavePresentList( aeJson.aeJsonData json ) {

		// Stored entries keep their order; new ones from "present" are appended after them.
		List<AppPresentData>	save_list		= GetPresentList();

		List<AppPresentData>	get_present_list	= new List<AppPresentData>();

		int	get_present_length	= json[ "present" ].GetCount();

		for( int index = 0 ; index < get_present_length ; index ++ ){
			AppPresentData	present	= new AppPresentData( json[ "present" ][ index ] );
			get_present_list.Add( present );
		}

		for( int index = 0 ; index < get_present_list.Count ; index ++ ){
			AppPresentData	present_data	= get_present_list[ index ];
			bool			is_present		= true;

			// save_list grows inside this loop, so an ID repeated in the incoming data is added
			// only once: stored {1,2} plus incoming {2,3,3} gives {1,2,3}.
			foreach( AppPresentData target_data in save_list ){
				if( present_data.GetID() == target_data.GetID() ){
					is_present	= false;
				}
			}

			if( is_present ){
				save_list.Add( present_data );
			}
		}
		
		List<AppPresentData>	delete_present_list	= new List<AppPresentData>();
		
		int	delete_present_length	= json[ "present_del" ].GetCount();

		for( int index = 0 ; index < delete_present_length ; index ++ ){
			AppPresentData	delete_data	= new AppPresentData( json[ "present_del" ][ index ] );
			delete_present_list.Add( delete_data );
		}

		for( int index = 0 ; index < delete_present_list.Count ; index ++ ){
			AppPresentData	delete_present_data	= delete_present_list[ index ];

			AppPresentData	target_data			= null;

			// target_data is overwritten on each match, so only the last entry with that ID is
			// removed for each "present_del" item.
			foreach( AppPresentData present_data in save_list ){
				if( delete_present_data.GetID() == present_data.GetID() ){
					target_data	= present_data;
				}
			}

			if( target_data != null ){
				save_list.Remove( target_data );
			}
		}
		
		// DeleteAllPresent writes an empty file, so the file still exists afterwards.
		if( save_list.Count == 0 ){
			DeleteAllPresent();
			return;
		}

		Save( save_list );
	}

	//================================================================================
	// <P>プレゼントリストをリセットします</P>
	//================================================================================
	public static void ReacquirePresentList( aeJson.aeJsonData json ) {
		// The stored list is not read or merged: the file is replaced by "present" exactly as
		// given, duplicates included.
		List<AppPresentData>	save_list		= new List<AppPresentData>();

		int	present_length	= json[ "present" ].GetCount();

		for( int index = 0 ; index < present_length ; index ++ ){
			AppPresentData	present	= new AppPresentData( json[ "present" ][ index ] );
			save_list.Add( present );
		}

		Save( save_list );
	}

	//================================================================================
	// <P>プレゼントの削除</P>
	//================================================================================
	public static void DeletePresent( int id ) {

		// The list is read back from the file, entries are removed while scanning forward, and the
		// whole file is rewritten even when no ID matched.
		List<AppPresentData>	present_list	= GetPresentList();

		for( int index = 0 ; index < present_list.Count ; index ++ ){

			if( present_list[ index ].GetID() != id ){
				continue;
			}

			present_list.RemoveAt( index );
		}

		Save( present_list );

	}

	//================================================================================
	// <P>プレゼントを全削除する</P>
	//================================================================================
	public static void DeleteAllPresent() {
		Save( new List<AppPresentData>() );
	}

	//================================================================================
	// <P>セーブする</P>
	//================================================================================
	private static void Save( List<AppPresentData> save_list ) {
		// false means overwrite, so the file holds only the list passed in.
		StreamWriter	stream	= new StreamWriter( GetPath(), false, Encoding.UTF8 );

		foreach( AppPresentData present in save_list ){
			// Fields are joined by ':' and each record ends with ','; a null note is written as an
			// empty field.
			stream.Write( present.GetID() + ":" +
						  present.GetCategoryID() + ":" +
						  present.GetItemID() + ":" +
						  present.GetCount() + ":" +
						  System.Uri.EscapeDataString( present.GetNote() ?? string.Empty ) + ":" +	// 区切りの ':' ',' を含んでもよいように
						  present.GetDate() + ',' );
		}

		//ストリームを閉じる
		stream.Close();
	}

	//================================================================================
	// <P>保存場所を取得する</P>
	//================================================================================
	private static string GetPath() {
		// Plain concatenation: no path separator is inserted between the local path and the file
		// name.
		string	local_file	= AppLocalUserData.GetLocalPath() + SAVE_FILE_NAME;
		
		return local_file;
	}

}
