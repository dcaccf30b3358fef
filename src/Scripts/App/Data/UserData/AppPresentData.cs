/*
 * Holds one present entry: an id, category id, item id, count, note and date. It is filled either
 * from a server JSON object or from fields read back from the local save file. The display name
 * and unit are not stored; each call looks them up from the category and item id.
 */
using UnityEngine;

public class AppPresentData : aeBase {

	private int m_id;
	private int m_category_id;
	private int m_item_id;
	private int m_count;
	private string m_note;
	private string m_date;

	/// <summary>
	/// Used for entries in the server's present arrays; the note comes from the key "text", and the
	/// date field is not set here.
	/// </summary>
	public AppPresentData( aeJson.aeJsonData json ){
		m_id	= (int)json[ "id" ];
		m_category_id	= (int)json[ "category_id" ];
		m_item_id	= (int)json[ "item_id" ];
		m_count		= (int)json[ "count" ];
		m_note		= (string)json[ "text" ];
	}

	/// <summary>
	/// Used when rebuilding entries from the save file, where all six fields are stored.
	/// </summary>
	public AppPresentData( int id, int category_id, int item_id, int count, string note, string date ){
		m_id			= id;
		m_category_id	= category_id;
		m_item_id		= item_id;
		m_count			= count;
		m_note			= note;
		m_date			= date;
	}

	public int GetID(){
		return m_id;
	}

	public int GetCategoryID(){
		return m_category_id;
	}

	public int GetItemID(){
		return m_item_id;
	}

	public int GetCount() {
		return m_count;
	}

	public string GetName() {
		return AppItemCategory.GetItemCategoryName( (AppItemCategory.eItemCategoryID)m_category_id, m_item_id );
	}

	public string GetNote() {
		return m_note;
	}

	public string GetDate() {
		return m_date;
	}

	public string GetUnit() {
		return AppItemCategory.GetItemCategoryUnitName( (AppItemCategory.eItemCategoryID)m_category_id );
	}

	//***********************************************
	// オーバーライド
	//***********************************************

	//! 破棄
	public override void Dispose (){
		base.Dispose ();
	}
}
