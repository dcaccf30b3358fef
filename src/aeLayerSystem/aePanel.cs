/*
 * Wraps one GameObject that carries a UIPanel under a given parent. PanelCreate reuses a child of
 * that name or makes and attaches a new one, then makes sure a UIPanel is on it. The depth,
 * position, static-flag and child-attach setters return false while the panel or object is
 * missing, so PanelCreate must run first. The auto-delete flag starts true and only DontAutoDelete
 * clears it. Delete drops the panel reference and then disposes the base object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aeLayerSystem
{
	public class aePanel : aeNGUI.aeNGUIBase
	{
		UIPanel		m_panel;
		/// <summary>
		/// DontAutoDelete only clears this flag; it makes no Unity call of its own, so IsAutoDelete
		/// is the only way the setting is seen.
		/// </summary>
		bool		m_auto_delete;

		public aePanel()
		{
			m_auto_delete	= true;
		}

		//---------------------------------------------------
		//	自動削除フラグ取得.
		//---------------------------------------------------
		public bool IsAutoDelete()
		{
			return m_auto_delete;
		}

		//---------------------------------------------------
		//	Panelを作る.シーンにあればそれを使う.
		//---------------------------------------------------
		public void PanelCreate( GameObject parent_object, string panel_name )
		{
			// The existing child is looked up first, so a second call with the same name reuses
			// that object instead of making a duplicate.
			m_object = aeGameObject.GetObjectChild( parent_object, panel_name );
			if( m_object == null )
			{
				m_object = aeGameObject.Create( panel_name );
				aeGameObject.AddChild( parent_object, m_object );
			}
			m_transform = m_object.transform;

			// The component is added only when missing, so a panel placed in the scene keeps its
			// own UIPanel settings.
			m_panel = aeGameObject.GetComponent<UIPanel>( m_object );
			if( m_panel == null )
			{
				m_panel = aeGameObject.AddComponent<UIPanel>( m_object );
			}
		}

		//---------------------------------------------------
		//	Panelの削除.
		//---------------------------------------------------
		public bool Delete()
		{
			// The reference is cleared before Dispose, so SetPanelDepth and SetPanelStaticFlag
			// return false from then on.
			m_panel = null;
			Dispose();
			return true;
		}

		//---------------------------------------------------
		//	DontDeleteOnLoadを設定する.
		//---------------------------------------------------
		public bool DontAutoDelete()
		{
			m_auto_delete = false;
			return true;
		}

		//---------------------------------------------------
		//	Panelの子を取得.
		//---------------------------------------------------
		public GameObject[] GetChildObejctsOfPanel()
		{
			return aeGameObject.GetChildObejcts( m_object );
		}

		public List<GameObject> GetAllChildObejctsOfPanel()
		{
			return aeGameObject.GetAllChildObjects( m_object );
		}

		//---------------------------------------------------
		//	Panelの深度設定.
		//---------------------------------------------------
		public bool SetPanelDepth( int depth )
		{
			if( m_panel == null ){
				return false;
			}

			m_panel.depth = depth;

			return true;
		}

		//---------------------------------------------------
		//	パネルにオブジェクトをセット.
		//---------------------------------------------------
		public bool SetGameObjectToPanel( GameObject obj )
		{
			// A null obj is refused too, so false can mean either no panel object yet or nothing
			// to attach.
			if( m_object == null || obj == null ){
				return false;
			}

			aeGameObject.AddChild( m_object, obj );

			return true;
		}

		//---------------------------------------------------
		//	Panelの座標設定.
		//---------------------------------------------------
		public bool SetPanelPosition( Vector3 position )
		{
			if( m_object == null ){
				return false;
			}

			SetLocalPosition( position );

			return true;
		}

		//---------------------------------------------------
		//	UIパーツをカメラの動きで動かない様にする.
		//---------------------------------------------------
		public bool SetPanelStaticFlag( bool flag )
		{
			if( m_panel == null ){
				return false;
			}

			// In NGUI, true tells the panel its widgets do not move, so it stops checking them for
			// movement.
			m_panel.widgetsAreStatic = flag;

			return true;
		}
	}
}
