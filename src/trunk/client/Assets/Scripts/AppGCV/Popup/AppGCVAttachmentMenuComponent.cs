/*
 * Drives an attachment popup menu that builds one attachment list per entry in its item table, and
 * passes equip, reset and sale-end queries to the list for an item's attachment type. Initialize
 * must run first. It wires the Back button to the hide animation and captures the scroll view and
 * arrow objects that Update uses to toggle the arrows. It also fills the type-to-list map that
 * SetEquipID, ResetList and IsSaleEnd read. Show plays the show animation, and each enable fires
 * the menu callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アタッチメントメニューコンポーネント
/// </summary>
public class AppGCVAttachmentMenuComponent : aeMonoBehaviourBase
{
	//--------------------------------------------------------------------
	// フィールド変数

	aeUIAnimationComponent m_animation;

	/// <summary>
	/// One list per attachment type; when two entries give the same type, the first list created is
	/// the one kept.
	/// </summary>
	Dictionary<AppGCV.eAttachmentType, AppGCVAttachmentListComponent> m_list_data;

	GameObject m_scroll_obj;
	GameObject m_left_arrow_obj;
	GameObject m_right_arrow_obj;
	/// <summary>
	/// Scroll x bounds: a position at or right of -1 is the left end, and one at or left of -239 is
	/// the right end.
	/// </summary>
	float SCROLL_LEFT_POS = -1f;
	float SCROLL_RIGHT_POS = -239f;

	/// <summary>
	/// Stored by Initialize and invoked on every enable.
	/// </summary>
	System.Action			m_active_action;


	//--------------------------------------------------------------------
	// パブリックメソッド

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="menu_active_action"></param>
	/// <param name="list_active_action"></param>
	/// <param name="list_action"></param>
	public void Initialize( System.Action menu_active_action, System.Action list_active_action, System.Action<AppGCVMasterItem> list_action )
	{
		m_active_action	= menu_active_action;

		m_animation		= GetComponent<aeUIAnimationComponent>();

		// 一覧データ
		m_list_data		= new Dictionary<AppGCV.eAttachmentType, AppGCVAttachmentListComponent>();
		AppItemTableComponent table_comp = this.GetComponent<AppItemTableComponent>();
		for( int i = 0; i < table_comp.OBJECT_LIST.Length; i++ ){
			AppItemTableComponent.TableObjectData table_obj = table_comp.OBJECT_LIST[i];

			if( table_obj.KEY == "Scroll" ){
				m_scroll_obj = table_obj.OBJECT;
			}
			if( table_obj.KEY == "LeftArrow" ){
				m_left_arrow_obj = table_obj.OBJECT;
			}
			if( table_obj.KEY == "RightArrow" ){
				m_right_arrow_obj = table_obj.OBJECT;
			}

			// 閉じるボタン
			if( table_obj.KEY == "Back"){
				// Back only hides the menu through the animation component; it never opens a list.
				aeUIButtonComponent button = table_obj.OBJECT.GetComponent<aeUIButtonComponent>();
				button.RegistrButtonActionEvent( (aeUIButtonComponent call)=>{
					if( m_animation ){
						m_animation.SetActiveAnimation( false );
					}
				});
			}
			else{
				// 一覧データ
				AppItemTableComponent comp = table_obj.OBJECT.GetComponent<AppItemTableComponent>();
				if( !comp )		continue;
				GameObject table_view	= comp.GetObjectFromKey( "TableView" );
				if( !table_view )	continue;
				// Every key other than Back reaches here, including Scroll and the arrows. Entries
				// with no nested item table or no TableView child were skipped above. Any
				// remaining key must be an eAttachmentType name, since Enum.Parse throws
				// otherwise.
				AppGCV.eAttachmentType type = (AppGCV.eAttachmentType)System.Enum.Parse( typeof(AppGCV.eAttachmentType), table_obj.KEY );
				AppGCVAttachmentListComponent list = table_view.AddComponent<AppGCVAttachmentListComponent>();
				list.Initialize( type, list_action, list_active_action );
				// A later entry with an already stored type still gets its list created and
				// initialized, but menu calls never reach it.
				if( !m_list_data.ContainsKey(type) ){
					m_list_data.Add( type, list );
				}
			}
		}
	}

	/// <summary>
	/// 有効化
	/// </summary>
	void OnEnable()
	{
		// Null until Initialize sets it, so an enable before Initialize does nothing here.
		if( m_active_action!=null ) m_active_action();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
		// Until Initialize has found all three objects, arrow visibility is left alone.
		if( !m_scroll_obj || !m_left_arrow_obj || !m_right_arrow_obj ) return;

		float scroll_x = m_scroll_obj.transform.localPosition.x;
		// Example: x = 0 hides the left arrow, x = -250 hides the right arrow, and x = -120 shows
		// both. At either end only that end's arrow is touched.
		if( scroll_x >= SCROLL_LEFT_POS ){
			if( m_left_arrow_obj.activeSelf ){
				m_left_arrow_obj.SetActive( false );
			}
		}
		else if( scroll_x <= SCROLL_RIGHT_POS ){
			if( m_right_arrow_obj.activeSelf ){
				m_right_arrow_obj.SetActive( false );
			}
		}
		else{
			if( !m_left_arrow_obj.activeSelf ){
				m_left_arrow_obj.SetActive( true );
			}
			if( !m_right_arrow_obj.activeSelf ){
				m_right_arrow_obj.SetActive( true );
			}
		}
	}

	//--------------------------------------------------------------------
	// パブリックメソッド
	
	public void SetEquipID( int item_id, bool is_set )
	{
		AppGCV.eAttachmentType type = AppGCVMasterData.GetInstance().GetAttachmentType( item_id );
		if( !m_list_data.ContainsKey(type) ){
			return;
		}
		
		if( is_set ){
			m_list_data[type].SetEquipID( item_id );
		}
		else{
			// Unequipping passes -1 in place of an item ID.
			m_list_data[type].SetEquipID( -1 );
		}
	}
	
	public void ResetList( int item_id )
	{
		AppGCV.eAttachmentType type = AppGCVMasterData.GetInstance().GetAttachmentType( item_id );
		if( !m_list_data.ContainsKey(type) ){
			return;
		}
		
		m_list_data[type].ResetList();
	}

	public bool IsSaleEnd( int item_id )
	{
		AppGCV.eAttachmentType type = AppGCVMasterData.GetInstance().GetAttachmentType( item_id );
		if( !m_list_data.ContainsKey(type) ){
			// Types with no list never report a sale end.
			return false;
		}
		
		return m_list_data[type].IsSaleEnd( item_id );
	}

	public void Show()
	{
		if( m_animation ){
			m_animation.SetActiveAnimation( true );
		}
	}
}
