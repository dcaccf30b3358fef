/*
 * Caches assets loaded through Resources in three Hashtables, one per eCashType, owned by a lazily
 * created singleton that the static methods reach through Instance. Load returns the cached object
 * for a path, or loads and caches it on a miss. LoadAll loads a folder and caches each asset under
 * the folder path plus its name. A full cache drops one entry before each insert, and UnLoad and
 * UnLoadAll unload the assets and forget their keys.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// リソースロードを簡単に行うため
/// </summary>
public class AppResource:aeBase
{
	public enum eCashType
	{
		Enemy,
		Buble,
    	Other,
	}
///---変数定義---
	private static AppResource	m_instance = null;							// インスタンス

	private Hashtable[]	m_caches;												// リソースのキャッシュ

	/// <summary>
	/// Capacities are indexed by the enum's integer value, so Enemy holds 30, Buble 15 and Other
	/// 50; the enum order and this array must stay aligned.
	/// </summary>
	private static readonly int[] CASH_NUM = new int[]{30,15,50};				// キャッシュ最大数

///---関数定義---

	//---コンストラクタ&デストラクタ
	private AppResource()
    {
        m_caches	= new Hashtable[ CASH_NUM.Length ];
        for( int i=0; i<CASH_NUM.Length; i++ ){
        	m_caches[i]	= new Hashtable();
        }
    }
    
    //---関数
    private static AppResource Instance() {
		if (m_instance == null)
		{
			m_instance = new AppResource();
		}
		return m_instance;
	}

	//リソースを取得
	public static T Load<T>(string path) where T : Object {
		return Load<T>( path, AppResource.eCashType.Other );
	}
	public static T Load<T>(string path, AppResource.eCashType cash_type ) where T : Object {
		// A failed load is not cached, so a missing path is retried on every call and falls
		// through to a null lookup result.
		if( Instance().m_caches[(int)cash_type].ContainsKey( path ) == false ){
			
			T temp = Resources.Load<T>( path );
			if( temp ){
				AddCach( path, temp, cash_type );
				return temp;
			}
		}
		return (T)Instance().m_caches[ (int)cash_type ][ path ];
	}

	/// <summary>
	/// 指定したパスの下にあるリソースを全て取得
	/// 取得したリソースをキャッシュに格納する
	/// 同じ名前のリソースが存在した場合は、古い方が破棄される
	/// </summary>
	public static T[] LoadAll<T>(string path) where T:Object{
		return LoadAll<T>( path, AppResource.eCashType.Other );
	}
	public static T[] LoadAll<T>(string path, AppResource.eCashType cash_type) where T:Object{
		
		var objects = Resources.LoadAll<T>( path );
		var temp = new T[ objects.Length ];
		
		for( int i=0; i<objects.Length; i++ ){
			
			var obj = objects[i] as T;
			
			//tempとしてT型に変換したリソースを保存
			temp[i] = obj;
			
			//キャッシュパスの作成
			string cashPass = path;
			// Ensures exactly one slash before the name; Enemy and Enemy/ both give Enemy/Slime
			// for an asset named Slime.
			if( cashPass[ cashPass.Length-1 ] != '/'){
				cashPass += "/";
			}
			cashPass += obj.name;
			
			//キャッシュキーが存在しなかったら登録
			//キーは 指定のパス + リソース名
			//リソースは　objects[i]
			if(Instance().m_caches[(int)cash_type].ContainsKey(cashPass) == false ){
				AddCach( cashPass, obj, cash_type );
			}
		}
		
		return temp;
	}
	
	//指定したパスのリソースをキャッシュから削除
	public static void UnLoad(string path){
		
		for( int i=0; i<CASH_NUM.Length; i++ ){
			if( Instance().m_caches[i].ContainsKey(path) == true ){
				// The path is checked in every type's cache, and RemoveCath then drops it from all
				// of them.
				Resources.UnloadAsset( Instance().m_caches[i][path] as Object );
				RemoveCath( path );
			}
		}
	}

	//キャッシュのリソースを全て削除
	public static void UnLoadAll(){ 
		
		for( int i=0; i<CASH_NUM.Length; i++ ){
		
			//キャッシュから全てのリソースを削除
			foreach(DictionaryEntry d in Instance().m_caches[i] ){
				Resources.UnloadAsset( d.Value as Object );
			}
			Instance().m_caches[i].Clear();
		}
	}
	
	//キャッシュを追加
	private static void AddCach( string path, Object obj, AppResource.eCashType cash_type )
	{
		//キャッシュの制限を超えていたら、最初のものを削除
		if( Instance().m_caches[ (int)cash_type ].Count >= CASH_NUM[ (int)cash_type ] ){
		
			// Hashtable order is not insertion order, so the entry removed is whichever enumerates
			// first; leaving the loop right after Remove stops enumerating a table that has
			// changed.
			foreach (DictionaryEntry d in Instance().m_caches[ (int)cash_type ] ){
				
				Instance().m_caches[ (int)cash_type ].Remove(d.Key);
				
				break;
			}
		}
		
		Instance().m_caches[ (int)cash_type ][ path ] = obj;
	}
	
	//キャッシュを削除
	private static void RemoveCath( string path ){
		for( int i=0; i<CASH_NUM.Length; i++ ){
			Instance().m_caches[i].Remove(path);
		}
	}
}
