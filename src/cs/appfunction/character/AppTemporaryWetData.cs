/*
 * Saves the wetness of a hair model and a body model to one file under persistentDataPath and
 * restores it later. The save writes, in order: the body model's name, the first alpha of the hair
 * model's first wet object, the number of body wet objects, then each object's alpha count and
 * values. The load reads the same sequence and returns false without changing either model when
 * the file is absent or the stored name differs. DeleteFile removes the file. The write order and
 * read order must be changed together.
 */
using System.IO;
using UnityEngine;

//  エリアごとに保存しておく濡れ状態
public class AppTemporaryWetData
{
	//  濡れ情報を一時的に保存
	public static void SaveTemporaryWetData( AppWetModel hair_model, AppWetModel body_model )
	{
		string path = GetDataPath();
		// FileMode.Create truncates any existing file, so each save fully replaces the previous
		// data.
		FileStream fs = new FileStream ( path, FileMode.Create, FileAccess.Write );
		BinaryWriter writer = new BinaryWriter( fs );
		
		//  ボディと髪の状態を保存
		//  モデルの名前も記録
		writer.Write( body_model.GetName() );
		// Only a single float is kept for the hair, and on load it is applied to the whole hair
		// model through SetWetValue.
		writer.Write( hair_model.GetWetObjects()[ 0 ].GetAlpha()[ 0 ] );
		
		//  body部位の数（データ量確認補助）
		AppWetDraw [] wet_object_array = body_model.GetWetObjects();
		writer.Write( wet_object_array.Length );
		
		//  シェーダーごとに回数を持つ
		for( int i=0; i<wet_object_array.Length; ++i )
		{
			float [] wet_part_array = wet_object_array[ i ].GetAlpha();
			
			//  要素数
			writer.Write( wet_part_array.Length );
			
			//  濡れ状態保存
			for( int j=0; j<wet_part_array.Length; ++j )
			{
				writer.Write( wet_part_array[ j ] );
			}
		}
		
		writer.Close();
		fs.Close();
		
		aeDebug.Log( "濡れ状態を保存しました。" );
	}


	//  一時的に保存した濡れ状態を読み込み
	//  読み込めなかったらfalse
	public static bool LoadTemporaryWetData( AppWetModel hair_model, AppWetModel body_model )
	{
		string path = GetDataPath();
		
		//  保存データ無かったらfalse
		if( File.Exists( path ) == false )
		{
			aeDebug.Warning( "濡れ状態データが存在しません。" );
			return false;
		}
		
		FileStream fs = new FileStream( path, FileMode.Open, FileAccess.Read );
		BinaryReader reader = new BinaryReader( fs );
		
		//  モデルが一致しているかチェック
		string model_name = reader.ReadString();
		
		// The name check runs before any value is applied, so a mismatch leaves both models
		// exactly as they were.
		if( model_name != body_model.GetName() )
		{
			aeDebug.Warning( "濡れ状態データとモデルが一致しません。" );
			
			reader.Close();
			fs.Close();
			
			return false;
		}
		
		//  髪の濡れ度合いを反映
		hair_model.SetWetValue( reader.ReadSingle() );
		
		//  保存したシェーダー個数
		int part_count = reader.ReadInt32();
		
		//  シェーダーごとに取得していく
		for( int i=0; i<part_count; ++i )
		{
			// Each body object's alpha array is rebuilt with the length stored in the file and
			// assigned by index i. The body model must therefore list its wet objects in the same
			// order and number as when the data was saved.
			int count = reader.ReadInt32();
			float [] wet_part_array = new float[ count ];
			
			for( int k=0; k<count; ++k )
			{
				wet_part_array[ k ] = reader.ReadSingle();
			}
			
			//  ボディの装着モデルに反映させる
			body_model.GetWetObjects()[ i ].SetAlpha( wet_part_array );
		}
		
		reader.Close();
		fs.Close();
		
		aeDebug.Log( "濡れ状態を読み込みました。" );
		
		return true;
	}
	
	
	//  ファイル削除
	public static void DeleteFile()
	{
		FileInfo fileInfo = new FileInfo( GetDataPath() );
		
		if( fileInfo.Exists )
		{
			// The read-only flag is cleared first because deleting a read-only file fails.
			if( ( fileInfo.Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
			{
				fileInfo.Attributes = FileAttributes.Normal;
			}
			
			fileInfo.Delete();
		}
	}
	
	
	//  ファイル名
	private static string GetDataPath()
	{
		// This one path is shared by save, load and delete.
		return Application.persistentDataPath + "/TemporaryWetData";
	}
	
}
