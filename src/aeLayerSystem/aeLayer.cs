/*
 * Keeps a table of long handles, each naming a root, camera and panel, and owns one aeRoot per
 * root name. Regist builds whatever part of that chain is missing and stores the three names
 * joined into one string. Every other handle operation splits that string back, checks that the
 * root still exists and hands the camera and panel names down to the root, returning false or null
 * when either lookup fails. Handle ids come from a static counter that each new layer resets, so
 * ids restart at 1. Remove is the scene-change sweep over auto-delete roots and handles, Dispose
 * tears down every root, and Delete drops one handle and its root once no other handle names it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aeLayerSystem
{
	public class aeLayer : aeBase
	{
		//--------------------------------------------------//
		//	定義ファイル.
		//--------------------------------------------------//
		private enum eRegist
		{
			/// <summary>
			/// Values index the array that GetRegistedNames splits out: 0 root, 1 camera, 2 panel.
			/// </summary>
			Root	=0,
			Camera	=Root	+1,
			Panel	=Camera+1,
		}

		//--------------------------------------------------//
		//	内部データファイル.
		//--------------------------------------------------//
		//	登録リストクラス.
		private class HandleData
		{
			/// <summary>
			/// The three names joined by SEPARATOR; it is both the duplicate key in Regist and the
			/// source for every later lookup.
			/// </summary>
			private string m_name;			// 名前.
			/// <summary>
			/// False when constructed; Regist sets it true and DontAutoDelete sets it false.
			/// </summary>
			private bool m_auto_delete;		// 自動削除フラグ.

			public HandleData(){}

			public string GetName() { return m_name; }
			public void SetName( string name ) { m_name = name; }

			public bool GetAutoDelete() { return m_auto_delete; }
			public void SetAutoDelete( bool flag ) { m_auto_delete = flag; }
		}

		//--------------------------------------------------//
		//	定数ファイル.
		//--------------------------------------------------//
		private const char SEPARATOR = '　';		//指定文字での区切り文字.

		//--------------------------------------------------//
		//	メンバ変数.
		//--------------------------------------------------//
		//ハンドルを何個追加しているかの数.
		private static long m_handle_id;
		//ハンドルを格納するDictionary.
		private Dictionary<long, HandleData> m_handles;
		//Rooｔを格納するDictionary.
		private Dictionary<string, aeRoot> m_roots;

		//--------------------------------------------------//
		//	生成関数.
		//--------------------------------------------------//
		public aeLayer()
		{
			// Keyed by root name; one aeRoot can serve many handles.
			m_roots = new Dictionary<string, aeRoot>();
			//				カメラ　Panel	登録	　	   ハンドル関係.
			m_handles = new Dictionary<long, HandleData>();
			// The counter is static, so constructing any layer resets it and the next Regist
			// returns 1.
			m_handle_id = 0;
		}

		//===================================================
		//	解放関数.
		//===================================================
		public override void Dispose()
		{
			base.Dispose();

			if( m_roots != null )
			{
				// Disposes every root, including those marked DontAutoDelete, unlike Remove.
				foreach(string key in m_roots.Keys)
				{
					m_roots[key].Dispose();
				}
				m_roots.Clear();
				m_roots = null;
			}

			if( m_handles != null )
			{
				m_handles.Clear();
				m_handles = null;
			}
		}

		//---------------------------------------------------
		//! ここで実際に削除処理が発生する
		//---------------------------------------------------
		public void Remove()
		{
			//自動削除管理.
			if( m_roots != null )
			{
				// Each pass restarts the enumeration and removes at most one auto-delete root,
				// since removing inside a running foreach would throw; roots that are not
				// auto-delete are left, so fewer removals than passes is normal.
				for( int i=m_roots.Count-1 ; i>=0 ; --i )
				{
					foreach( KeyValuePair<string,aeRoot> pair in m_roots ){
						if( pair.Value.IsAutoDelete() ){
							m_roots[pair.Key].Dispose();
							m_roots.Remove(pair.Key);
							break;
						}
					}
				}

				if( m_roots.Count<=0 ){
					m_roots.Clear();
				}
			}

			//作成したハンドルを削除.
			if( m_handles != null )
			{
				// Same pattern for handles; only handles made DontAutoDelete survive, and the ids
				// of the rest stop resolving.
				for( int i=m_handles.Count-1 ; i>=0 ; --i )
				{
					foreach( KeyValuePair<long,HandleData> pair in m_handles ){
						if( pair.Value.GetAutoDelete() ){
							m_handles.Remove(pair.Key);
							break;
						}
					}
				}

				if( m_handles.Count<=0 ){
					m_handles.Clear();
				}
			}
		}
		//===================================================
		//	登録系.
		//===================================================
		//---------------------------------------------------
		//	ハンドル.
		//---------------------------------------------------
		public long Regist( string root_name, string camera_name, string panel_name )
		{	
			//名前を生成.
			string name = GetRegistName(root_name,camera_name,panel_name);

			//既に同じ名前で登録済みの場合はそのハンドルを返す.
			foreach( long h_id in m_handles.Keys )
			{
				// Linear scan over all handles by joined name; e.g. calling Regist with UI, Cam
				// and Main twice returns the same id and builds nothing the second time.
				if( m_handles[h_id].GetName()==name ){
					return h_id;
				}
			}

			//Rootがまだ無い場合の処理.
			if( !m_roots.ContainsKey(root_name) )
			{
				// A root is built once per root name and then shared by every handle that names
				// it.
				aeRoot root = new aeRoot();
				root.RootCreate(root_name);
				m_roots.Add( root_name, root );
			}

			//Cameraがない場合の処理.
			m_roots[root_name].CameraCreate(camera_name);

			//Panelがない場合の処理.
			m_roots[root_name].PanelCreate(camera_name,panel_name);


			//ハンドルを登録する.
			long ret = ++m_handle_id;

			// The id is pre-incremented, so the first handle on a fresh layer is 1 and 0 is never
			// handed out.
			m_handles.Add(ret,new HandleData());
			m_handles[ret].SetName(name);
			// New handles start as auto-delete, so the next Remove drops them unless
			// DontAutoDelete is called.
			m_handles[ret].SetAutoDelete(true);

			return ret;
		}

		//===================================================
		//	削除系.
		//	インスタンス列手削除.
		//===================================================
		//---------------------------------------------------
		//	ハンドルでの削除.
		//---------------------------------------------------
		public bool Delete( long handle_id )
		{
			//削除の前にハンドルからRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				// An unknown handle and a root that is already gone both give false.
				return false;
			}

			//Rootの削除に失敗しました.
			if( !m_roots[registed_names[(int)eRegist.Root]].Delete(registed_names[(int)eRegist.Camera],registed_names[(int)eRegist.Panel]) ){
				// If the root refuses, the handle and root both stay registered.
				return false;
			}


			//使っているRootを他のハンドルが使っていなければDictionaryから外す.
			bool root_shared = false;
			// The handle being deleted is still in m_handles during this scan, so it is skipped by
			// id; e.g. with handles UI/CamA/P1 and UI/CamB/P2, deleting the first finds the second
			// naming root UI and keeps that root.
			foreach( long h_id in m_handles.Keys ){
				if( h_id!=handle_id && GetRegistedNames(h_id)[(int)eRegist.Root]==registed_names[(int)eRegist.Root] ){
					root_shared = true;
					break;
				}
			}
			if( !root_shared ){
				// No other handle names this root, so it is disposed and dropped from the table.
				m_roots[registed_names[(int)eRegist.Root]].Dispose();
				m_roots.Remove(registed_names[(int)eRegist.Root]);
			}


			//ハンドルを削除.
			m_handles.Remove(handle_id);

			return true;
		}

		//---------------------------------------------------
		//	DontAutoDeleteを呼ばせないようにする関数.
		//	シーンが切り替わっても削除しないようにする.
		//---------------------------------------------------
		public bool DontAutoDelete( long handle_id )
		{
			//指定のハンドルがない場合は処理しない.
			if( !m_handles.ContainsKey(handle_id) )
			{
				return false;
			}
			
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );
			

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			//自動削除フラグを変更.
			m_handles[handle_id].SetAutoDelete(false);

			// The handle's flag is already cleared here, so the handle survives Remove even if the
			// root returns false.
			return m_roots[registed_names[(int)eRegist.Root]].DontAutoDelete( registed_names[(int)eRegist.Camera],registed_names[(int)eRegist.Panel] );
		}

		///---------------------------------------------------
		///	名前生成関数.
		///		Root/Camera/Panelを連結して１つの文字列にする.
		///---------------------------------------------------
		private string GetRegistName( string root_name, string camera_name, string panel_name )
		{
			// E.g. UI, Cam and Main become UI, SEPARATOR, Cam, SEPARATOR, Main in one string.
			return root_name + SEPARATOR + camera_name + SEPARATOR + panel_name;
		}


		//---------------------------------------------------
		//	名前復元関数.
		//		登録済みのハンドルから名前（Root/Camera/Panel)を取得.
		//---------------------------------------------------
		private string[] GetRegistedNames( long handle_id )
		{
			//指定のハンドルがない場合は処理しない.
			if( !m_handles.ContainsKey(handle_id) ){
				// Null is what every caller checks first to detect an unknown handle.
				return null;
			}

			// Splits on the separator; for names without it this gives exactly three parts in
			// eRegist order.
			return m_handles[handle_id].GetName().Split(SEPARATOR);
		}

		//===================================================
		//	良く用いるUIカメラに対する操作.
		//	とか.
		//===================================================
		//---------------------------------------------------
		//	Rootの座標設定.
		//	UIアンカーを動かすより重い.
		//	かといって大した重さではないのが....
		//---------------------------------------------------
		public bool SetRootPosition( long handle_id, Vector3 position )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			// Acts on the root chosen by root name alone, which every handle with that root name
			// shares.
			return m_roots[registed_names[(int)eRegist.Root]].SetRootPosition(position);
		}

		//---------------------------------------------------
		//	アクティブフラグ設定.
		//---------------------------------------------------
		public void SetRootActive( long handle_id, bool active )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				// Returns without any signal for an unknown handle or missing root.
				return;
			}

			m_roots[registed_names[(int)eRegist.Root]].SetRootActive(active);
		}

		//---------------------------------------------------
		//	Cameraの深度設定.
		//---------------------------------------------------
		public bool SetCameraDepth( long handle_id, float depth )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			// Only the camera name is passed, so the panel part of the handle plays no role.
			return m_roots[registed_names[(int)eRegist.Root]].SetCameraDepth( registed_names[(int)eRegist.Camera], depth );
		}

		//---------------------------------------------------
		//	Cameraの座標設定.
		//---------------------------------------------------
		public bool SetCameraPosition( long handle_id, Vector3 position )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			return m_roots[registed_names[(int)eRegist.Root]].SetCameraPosition( registed_names[(int)eRegist.Camera], position );
		}

		//---------------------------------------------------
		//	Panelの子を取得 Hierarchy上で1.
		//---------------------------------------------------
		public GameObject[]	GetChildObejctsOfPanel( long handle_id )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return null;
			}

			// Passes the camera and panel names so the root can find the panel; null comes back
			// when the handle or root is missing.
			return m_roots[registed_names[(int)eRegist.Root]].GetChildObejctsOfPanel( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel] );
		}

		//---------------------------------------------------
		//	Panel以下の階層をすべて取得.
		//---------------------------------------------------
		public List<GameObject> GetAllChildObejctsOfPanel( long handle_id )
		{
			
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );
			
			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return null;
			}
			
			return m_roots[registed_names[(int)eRegist.Root]].GetAllChildObejctsOfPanel( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel] );
		}
		//---------------------------------------------------
		//	Panelの深度設定.
		//---------------------------------------------------
		public bool SetPanelDepth(long handle_id , int depth)
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			return m_roots[registed_names[(int)eRegist.Root]].SetPanelDepth( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel], depth );
		}

		//---------------------------------------------------
		//	パネルにオブジェクトをセット.
		//---------------------------------------------------
		public bool SetGameObjectToPanel( long handle_id, GameObject obj )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			return m_roots[registed_names[(int)eRegist.Root]].SetGameObjectToPanel( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel], obj );
		}

		//---------------------------------------------------
		//	Panelの座標設定.
		//	UIアンカーを動かすより重い.
		//	かといって大した重さではないのが....
		//---------------------------------------------------
		public bool SetPanelPosition( long handle_id, Vector3 position )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			return m_roots[registed_names[(int)eRegist.Root]].SetPanelPosition( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel], position );
		}

		//---------------------------------------------------
		//	1 カメラが動いてもその場に留まる
		//	2 フォルダ状態は当たり判定なくなっている
		//---------------------------------------------------
		public bool SetPanelStaticFlag( long handle_id, bool flag )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			// Forwards the flag to the named panel under the named camera, as in
			// aeCamera.SetPanelStaticFlag.
			return m_roots[registed_names[(int)eRegist.Root]].SetPanelStaticFlag( registed_names[(int)eRegist.Camera], registed_names[(int)eRegist.Panel], flag );
		}

		//---------------------------------------------------
		//	アクティブフラグ設定.
		//---------------------------------------------------
		public bool SetUICameraActive( long handle_id, bool active )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );

			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}

			// Selected by camera name, so it acts on a camera shared with any other handle of the
			// same root and camera name.
			return m_roots[registed_names[(int)eRegist.Root]].SetUICameraActive( registed_names[(int)eRegist.Camera], active );
		}


		//---------------------------------------------------
		//	指定したハンドル以外をアクティブ化/非アクティブ化.
		//
		//	処理対象になったカメラのハンドルを返す.
		//---------------------------------------------------
		public long[] SetOtherUICameraActive( long handle_id, bool active )
		{
			// Collects the ids of all handles other than handle_id.
			List<long> ret = new List<long>();

			foreach( long h_id in m_handles.Keys )
			{
				// 指定したIDはスルーする.
				if( h_id==handle_id ){
					continue;
				}

				//UIカメラアクティブ状態を変更.
				SetUICameraActive( h_id, active );
				// Added whether or not the camera change for that id succeeded, as its result is
				// not read.
				ret.Add(h_id);
			}

			// An empty array comes back when handle_id is the only handle or no handle exists.
			return ret.ToArray();
		}

		//---------------------------------------------------
		//	マルチタッチフラグ設定.
		//---------------------------------------------------
		public bool SetUICameraMultiTouch( long handle_id, bool active )
		{
			//ハンドルから登録しているRoot/Camera/Panelの名称を取得.
			string[] registed_names = GetRegistedNames( handle_id );
			
			//ハンドルが無かった場合の処理.
			if( registed_names==null || !m_roots.ContainsKey(registed_names[(int)eRegist.Root]) ){
				return false;
			}
			
			// Like SetUICameraActive, the setting applies per camera, not per handle.
			return m_roots[registed_names[(int)eRegist.Root]].SetUICameraMultiTouch( registed_names[(int)eRegist.Camera], active );
		}
	}
}
