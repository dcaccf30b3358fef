/*
 * One drop-table row read from master JSON. The drop ID, category, item and count come from JSON
 * keys in the constructor and are only read after that, while the drop slot index is set on its
 * own.
 */
using UnityEngine;

public class AppMasterDropItem : aeBase
{
	// properties
	private long m_id;
	private int m_category_id;
	private int m_item_id;
	private int m_item_count;
	private int m_drop_index;

	// public operator
	public AppMasterDropItem (aeJson.aeJsonData json)
	{
		// initialize
		m_id = (long)json ["id"];
		m_category_id = (int)json ["category_id"];
		m_item_id = (int)json ["item_id"];
		// The JSON key here is "count".
		m_item_count = (int)json ["count"];
		// Not taken from the JSON; it stays 0 until SetDropIndex is called.
		m_drop_index = 0;
	}
	public override void Dispose ()
	{
		base.Dispose ();
	}
	// 落とす敵の出現ID
	public long GetID()
	{
		return m_id;
	}
	public int GetCategoryID()
	{
		return m_category_id;
	}
	public int GetItemID()
	{
		return m_item_id;
	}
	public int GetItemCount()
	{
		return m_item_count;
	}
	// ドロップ枠の番号(1始まり)
	public int GetDropIndex()
	{
		return m_drop_index;
	}
	public void SetDropIndex(int drop_index)
	{
		m_drop_index = drop_index;
	}
}
