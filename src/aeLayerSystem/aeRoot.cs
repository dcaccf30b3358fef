/*
 * Owns one UI root GameObject and a table of aeCamera objects keyed by name, each holding its own
 * panels. Nearly every call looks a camera up by name and forwards to it, answering false, or null
 * for the child lookups, when the name is unknown. RootCreate must run before CameraCreate,
 * because cameras are parented to the root object. Deleting a camera's last panel also drops that
 * camera from the table. Dispose disposes every camera still held and leaves the table null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aeLayerSystem
{
	public class aeRoot : aeBase
	{
		GameObject					m_root_object;
		/// <summary>
		/// CameraCreate skips a name already present, so each name maps to exactly one aeCamera.
		/// </summary>
		Dictionary<string,aeCamera>	m_cameras;
		/// <summary>
		/// DontAutoDelete clears this and also marks the root object to survive scene loads.
		/// </summary>
		bool						m_auto_delete;

		public aeRoot()
		{
			m_cameras		= new Dictionary<string,aeCamera>();
			m_auto_delete	= true;
		}

		//===================================================
		//	解放.
		//===================================================
		public override void Dispose()
		{
			// The guard lets a second Dispose pass harmlessly, since the table is set to null just
			// below.
			if( m_cameras != null )
			{
				foreach( KeyValuePair<string,aeCamera> pair in m_cameras ){
					pair.Value.Dispose();
				}
				m_cameras.Clear();
				m_cameras = null;
			}

			m_root_object = null;

			base.Dispose();
		}

		//---------------------------------------------------
		//	自動削除フラグ取得.
		//---------------------------------------------------
		public bool IsAutoDelete()
		{
			return m_auto_delete;
		}

		//---------------------------------------------------
		//	Rootを作る.シーンにあればそれを使う.
		//	Rootのオブジェクトはシーンと一緒に消える.
		//---------------------------------------------------
		public void RootCreate( string root_name )
		{
			m_root_object = aeGameObject.GetObject( root_name, true );
			// aeUIRootComponent is added only when no UIRoot is present, so a root already set up
			// in the scene keeps its own.
			if( m_root_object.GetComponent<UIRoot>() == null ){	// UIの1単位が1ピクセルになるように
				m_root_object.AddComponent<aeUIRootComponent>();
			}
		}

		//---------------------------------------------------
		//	カメラを作る.
		//---------------------------------------------------
		public void CameraCreate( string camera_name )
		{
			// A duplicate name returns without any signal, so callers cannot tell a new camera
			// from an existing one.
			if( m_cameras.ContainsKey(camera_name) ){
				return;
			}

			aeCamera camera = new aeCamera();
			// The root object becomes the parent, so RootCreate must have been called first.
			camera.CameraCreate( m_root_object, camera_name );
			m_cameras.Add( camera_name, camera );
		}

		//---------------------------------------------------
		//	Panelの作成関数.
		//---------------------------------------------------
		public bool PanelCreate( string camera_name, string panel_name )
		{
			// An unknown camera is not created on demand; CameraCreate has to come first.
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].PanelCreate( panel_name );
		}

		//===================================================
		//	削除用関数.
		//===================================================
		public bool Delete( string camera_name, string panel_name )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			// When the panel delete fails, the camera stays and false is returned.
			if( !m_cameras[camera_name].Delete(panel_name) ){
				return false;
			}

			// 他のPanelが残っている場合はカメラを残す.
			if( m_cameras[camera_name].HasPanel() ){
				return true;
			}

			// This only drops the table entry; no Dispose is called on the camera here, and the
			// root's own Dispose will no longer reach it.
			m_cameras.Remove(camera_name);

			return true;
		}

		//===================================================
		//	DontDeleteOnLoadを設定する関数.
		//===================================================
		public bool DontAutoDelete( string camera_name, string panel_name )
		{
			// The flag and the root's DontDeleteOnLoad are set before the camera check, so they
			// take effect even when camera_name is unknown and false comes back.
			m_auto_delete = false;
			aeGameObject.DontDeleteOnLoad(m_root_object);

			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].DontAutoDelete(panel_name);
		}

		//===================================================
		//	Rootに関する操作.
		//===================================================
		public bool SetRootPosition( Vector3 position )
		{
			if( m_root_object == null ){
				return false;
			}

			aeGameObject.SetLocalPosition( m_root_object, position );

			return true;
		}

		public void SetRootActive( bool active )
		{
			// Unlike the other setters, this does nothing and reports nothing when RootCreate has
			// not run.
			if( m_root_object != null ){
				aeGameObject.SetActive( m_root_object, active );
			}
		}

		//===================================================
		//	カメラに関する操作.
		//===================================================
		public bool SetCameraDepth( string camera_name, float depth )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetCameraDepth(depth);
		}

		public bool SetCameraPosition( string camera_name, Vector3 position )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetCameraPosition(position);
		}

		public bool SetUICameraActive( string camera_name, bool active )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetUICameraActive(active);
		}

		public bool SetUICameraMultiTouch( string camera_name, bool active )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetUICameraMultiTouch(active);
		}

		//===================================================
		//	Panelに関する操作.
		//===================================================
		public GameObject[] GetChildObejctsOfPanel( string camera_name, string panel_name )
		{
			// Null here means the camera is unknown; what comes back for an unknown panel is
			// decided by the camera.
			if( !m_cameras.ContainsKey(camera_name) ){
				return null;
			}

			return m_cameras[camera_name].GetChildObejctsOfPanel(panel_name);
		}

		public List<GameObject> GetAllChildObejctsOfPanel( string camera_name, string panel_name )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return null;
			}

			return m_cameras[camera_name].GetAllChildObejctsOfPanel(panel_name);
		}

		public bool SetPanelDepth( string camera_name, string panel_name, int depth )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetPanelDepth( panel_name, depth );
		}

		public bool SetGameObjectToPanel( string camera_name, string panel_name, GameObject obj )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetGameObjectToPanel( panel_name, obj );
		}

		public bool SetPanelPosition( string camera_name, string panel_name, Vector3 position )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetPanelPosition( panel_name, position );
		}

		public bool SetPanelStaticFlag( string camera_name, string panel_name, bool flag )
		{
			if( !m_cameras.ContainsKey(camera_name) ){
				return false;
			}

			return m_cameras[camera_name].SetPanelStaticFlag( panel_name, flag );
		}
	}
}
