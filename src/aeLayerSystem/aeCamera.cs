/*
 * Manages one UI camera under a parent object, an anchor object beneath the camera, and the named
 * panels placed under that anchor. CameraCreate has to run before PanelCreate, because panels are
 * parented to the anchor it finds or builds. Panel operations look the panel up by name and return
 * false or null when it is absent, and camera operations return false while no camera exists.
 * Delete removes one panel and, once none remain, deletes the anchor and the camera.
 * DontAutoDelete pins the camera and one panel across scene loads, and Dispose only disposes
 * panels still marked auto-delete.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aeLayerSystem
{
	public class aeCamera : aeNGUI.aeNGUIBase
	{
		/// <summary>
		/// Null until CameraCreate, and null again after Delete removes the last panel.
		/// </summary>
		aeCamera2D					m_camera;	
		/// <summary>
		/// The object named __aeAnchor that parents every panel; when built here it carries a
		/// UIAnchor bound to this camera.
		/// </summary>
		GameObject					m_anchor_object;
		Dictionary<string,aePanel>	m_panels;
		/// <summary>
		/// Starts true and only DontAutoDelete clears it; the owner reads it through IsAutoDelete.
		/// </summary>
		bool						m_auto_delete;

		public aeCamera()
		{
			m_panels		= new Dictionary<string,aePanel>();
			m_auto_delete	= true;
		}

		//===================================================
		//	解放.
		//===================================================
		public override void Dispose()
		{
			if( m_panels != null )
			{
				// Each pass restarts the enumeration and removes at most one auto-delete panel,
				// because removing an entry inside a running foreach over the Dictionary would
				// throw; the count taken first bounds the passes, e.g. three panels give three
				// passes.
				for( int i=m_panels.Count-1 ; i>=0 ; --i )
				{
					foreach( KeyValuePair<string,aePanel> pair in m_panels ){
						if( pair.Value.IsAutoDelete() ){
							m_panels[pair.Key].Dispose();
							m_panels.Remove(pair.Key);
							break;
						}
					}
				}

				// The dictionary is dropped only when no panel was kept; panels marked
				// DontAutoDelete stay in it.
				if( m_panels.Count<=0 ){
					m_panels.Clear();
					m_panels = null;
				}
			}

			if( m_anchor_object!=null )
			{
				aeGameObject.Delete(m_anchor_object);
				m_anchor_object = null;
			}

			if( m_camera != null )
			{
				m_camera.Dispose();
			}

			base.Dispose();
		}

		//===================================================
		//	自動削除フラグ取得.
		//    DontDeleteOnLoadがついているかどうかで判定.
		//===================================================
		//---------------------------------------------------
		//	自動削除フラグ取得.
		//---------------------------------------------------
		public bool IsAutoDelete()
		{
			return m_auto_delete;
		}

		//---------------------------------------------------
		//	カメラを作る.
		//---------------------------------------------------
		public void CameraCreate(GameObject parent_object , string camera_name )
		{
			// An existing camera object of this name under the parent is reused instead of
			// creating a new one.
			GameObject mask = aeGameObject.GetObjectChild(parent_object, camera_name );

			m_anchor_object = aeGameObject.GetObjectChild(parent_object , "__aeAnchor");

			m_camera = new aeCamera2D();
			if (mask != null) {
				m_camera.Create(mask);
			}
			else {
				m_camera.Create(camera_name );
			}

			// Depth clearing keeps what lower-depth cameras already drew, so several UI cameras
			// layer by depth; the clip range spans -100 to 100 around the camera.
			m_camera.SetCameraClearFlags(CameraClearFlags.Depth);
			m_camera.SetNearClip(-100);
			m_camera.SetFarClip(100);
			m_anchor_object = aeGameObject.GetObjectChild( mask , "__aeAnchor" );

			// An anchor already under the found camera object means the hierarchy is set up, so
			// parenting is skipped.
			if( m_anchor_object != null ){
				return;
			}

			m_anchor_object = aeGameObject.Create("__aeAnchor");
			UIAnchor anchor = m_anchor_object.AddComponent<UIAnchor>();
			anchor.uiCamera = m_camera.GetCamera();

			// The camera goes under the parent and the anchor under the camera; this also runs
			// when an existing camera object was found without an anchor.
			aeGameObject.AddChild( parent_object, m_camera.GetGameObject() );
			aeGameObject.AddChild( m_camera.GetGameObject(), m_anchor_object );
		}


		//---------------------------------------------------
		//	Panelの作成関数.
		//---------------------------------------------------
		public bool PanelCreate( string panel_name )
		{
			// 自由に作成できないフラグがたっていた.
			foreach( string key in m_panels.Keys){
				// A single panel marked DontAutoDelete blocks any new panel on this camera, and
				// false is returned.
				if( m_panels[key].IsAutoDelete()==false ){
					return false;
				}
			}


			// An existing panel name is left as it is and still returns true.
			if( !m_panels.ContainsKey(panel_name) )
			{
				aePanel panel = new aePanel();
				panel.PanelCreate( m_anchor_object, panel_name );

				m_panels.Add( panel_name, panel );
			}



			return true;
		}


		//===================================================
		//	削除用関数.
		//===================================================
		//---------------------------------------------------
		/// <summary>
		/// aeLayer_Deleteをするとこのメソッドが呼ばれ削除される.
		/// </summary>
		/// <returns><c>true</c>, if delete was deleted, <c>false</c> if not.</returns>
		/// <param name="panel_name">Panel name.</param>
		public bool Delete( string panel_name )
		{
			//名前が無い場合は削除できない.
			if( !m_panels.ContainsKey(panel_name) ){
				return false;
			}

			// Panelの削除に失敗.
			if( !m_panels[panel_name].Delete() ){
				// When the panel refuses its own deletion, it stays registered and the camera is
				// untouched.
				return false;
			}

			// Panelリストから外す.
			m_panels.Remove(panel_name);

			// 他のPanelが残っている場合はカメラを残す.
			if( HasPanel() ){
				return true;
			}



			//使っていているAnchorがあれば削除.
			if(m_anchor_object != null)
			{
				aeGameObject.Delete(m_anchor_object);
				m_anchor_object = null;
			}

			//使っているカメラがあれば削除.
			if (m_camera != null)
			{
				m_camera.Dispose();
				m_camera = null;
			}

			base.Dispose();

			return true;
		}

		//---------------------------------------------------
		//	Panelが残っているか.
		//---------------------------------------------------
		public bool HasPanel()
		{
			return m_panels.Count > 0;
		}

		//===================================================
		//	DontDeleteOnLoadを設定する関数.
		//	シーン切り替え時にオブジェクトが削除されないようにする.
		//===================================================
		public bool DontAutoDelete( string panel_name )
		{
			// The flag and DontDeleteOnLoad on m_object are applied before the name check, so the
			// camera is kept across loads even when false comes back for an unknown panel.
			m_auto_delete = false;
			aeGameObject.DontDeleteOnLoad(m_object);

			if( m_panels.ContainsKey(panel_name)==false ){
				return false;
			}

			return m_panels[panel_name].DontAutoDelete();
		}


		//===================================================
		//	カメラに関する操作.
		//===================================================
		//---------------------------------------------------
		//	カメラの深度を設定.
		//---------------------------------------------------
		public bool SetCameraDepth(float depth)
		{
			// False before CameraCreate and after the last panel has been deleted.
			if( m_camera==null ){
				return false;
			}

			m_camera.SetDepth(depth);

			return true;
		}

		//---------------------------------------------------
		//	カメラの座標設定.
		//---------------------------------------------------
		public bool SetCameraPosition( Vector3 position )
		{
			if( m_camera==null ){
				return false;
			}

			// A local position, so it is relative to the parent the camera was added under.
			aeGameObject.SetLocalPosition( m_camera.GetGameObject(), position );

			return true;
		}


		//---------------------------------------------------
		//	Panelの子を取得.
		//---------------------------------------------------
		public GameObject[]	GetChildObejctsOfPanel( string panel_name )
		{
			if( m_panels.ContainsKey(panel_name)==false ){
				return null;
			}

			return m_panels[panel_name].GetChildObejctsOfPanel();
		}

		//---------------------------------------------------
		//	Panelの子を取得.
		//---------------------------------------------------
		public List<GameObject> GetAllChildObejctsOfPanel( string panel_name )
		{
			if( m_panels.ContainsKey(panel_name)==false ){
				return null;
			}

			return m_panels[panel_name].GetAllChildObejctsOfPanel();
		}

		//---------------------------------------------------
		//	Panelの深度設定.
		//---------------------------------------------------
		public bool SetPanelDepth(string panel_name , int depth)
		{
			if( m_panels.ContainsKey(panel_name)==false ){
				return false;
			}

			return m_panels[panel_name].SetPanelDepth(depth);
		}

		//---------------------------------------------------
		//	パネルにオブジェクトをセット.
		//---------------------------------------------------
		public bool SetGameObjectToPanel(string panel_name , GameObject obj)
		{
			if( m_panels.ContainsKey( panel_name )==false ){
				return false;
			}

			return m_panels[panel_name].SetGameObjectToPanel(obj);
		}

		//---------------------------------------------------
		//	Panelの座標設定.
		//---------------------------------------------------
		public bool SetPanelPosition(string panel_name, Vector3 position)
		{
			if( m_panels.ContainsKey(panel_name)==false ){
				return false;
			}

			return m_panels[panel_name].SetPanelPosition(position);
		}

	/// <summary>    
	/// true:UIパーツをカメラの動きで動かない様にする
	/// まとめて動かないようにすることができる
	///	</summary>   
		public bool SetPanelStaticFlag(string panel_name, bool flag)
		{
			if( m_panels.ContainsKey(panel_name)==false ){
				return false;
			}

			return m_panels[panel_name].SetPanelStaticFlag( flag );
		}

		//---------------------------------------------------
		//	アクティブフラグ設定.
		//---------------------------------------------------
		public bool SetUICameraActive(bool active)
		{
			if( m_camera==null ){
				return false;
			}

			m_camera.SetCameraActive(active);

			return true;
		}

		//---------------------------------------------------
		//	マルチタッチフラグ設定.
		//---------------------------------------------------
		public bool SetUICameraMultiTouch( bool active )
		{
			if( m_camera==null ){
				return false;
			}

			m_camera.SetCameraMultiTouch(active);

			return true;
		}
	}
}
