/*
 * Tracks one stage's progress: its area and stage ids, a completion-item value, four drop-item
 * slots and a clear status. The JSON constructor chains into the field constructor, mapping a JSON
 * status of 1 to Clear and any other value to None. The field constructor stores everything and
 * then runs SetIsComleted, which can raise the status to Complete. The drop setters do not repeat
 * that check, so callers must call SetIsComleted again after filling slots if the status should
 * update.
 */
using UnityEngine;

public class AppMasterStageProgress : aeBase
{
	// enum
	public enum eStageClearStatus
	{
		/// <summary>
		/// Lock is pinned at -1, so the members that follow count up from 0: New 0, None 1, Clear
		/// 2, Complete 3.
		/// </summary>
		Lock		= -1,
		New,
		None,
		Clear,
		Complete
	};
	/// <summary>
	/// Numbering starts at 1, so ONE through FOUR are 1 to 4.
	/// </summary>
	public enum eDropItemProcessID { ONE = 1, TWO, THREE, FOUR };

	// flags

	// properties
	private int m_area_id;
	private int m_stage_id;
	private int m_comp_item;
	private int m_drop_item_1;
	private int m_drop_item_2;
	private int m_drop_item_3;
	private int m_drop_item_4;
	private eStageClearStatus m_status;

	// public operator
	public AppMasterStageProgress(aeJson.aeJsonData json) : 
		this((int)json ["area_id"], 
		     (int)json ["stage_id"], 
		     (int)json ["comp_item"], 
		     (int)json ["drop_item_1"],
		     (int)json ["drop_item_2"], 
		     (int)json ["drop_item_3"], 
		     (int)json ["drop_item_4"], 
		     (eStageClearStatus)((int)json ["status"] == 1 ? (int)eStageClearStatus.Clear : (int)eStageClearStatus.None))
	{
	}
	/// <summary>
	/// The status argument is only provisional, because the completion check at the end can replace
	/// it with Complete.
	/// </summary>
	public AppMasterStageProgress(int area_id, int stage_id, int comp_item, int drop_item_1, int drop_item_2, int drop_item_3, int drop_item_4, eStageClearStatus status)
	{
		m_area_id		= area_id;
		m_stage_id		= stage_id;
		m_comp_item		= comp_item;
		m_drop_item_1	= drop_item_1;
		m_drop_item_2	= drop_item_2;
		m_drop_item_3	= drop_item_3;
		m_drop_item_4	= drop_item_4;
		m_status		= status;
		SetIsComleted();
	}
	/// <summary>
	/// Returns true only when all four drop slots are non-zero, and in that case forces the status
	/// to Complete and the completion item to 1. When the check fails, nothing is changed, so it
	/// never lowers a status. For example, drops 3,1,0,2 return false and leave the status as it
	/// was.
	/// </summary>
	public bool SetIsComleted()
	{
		bool result = m_drop_item_1 != 0 && m_drop_item_2 != 0 && m_drop_item_3 != 0 && m_drop_item_4 != 0;
		if (result == true) {
			m_status = eStageClearStatus.Complete;
			m_comp_item		= 1;
		}
		return result;
	}
	public int GetAreaID()
	{
		return m_area_id;
	}
	public int GetStageID()
	{
		return m_stage_id;
	}
	public eStageClearStatus GetClearStatus()
	{
		return m_status;
	}
	public void SetClearStatus(eStageClearStatus status)
	{
		m_status = status;
	}
	public int GetCompItem()
	{
		return m_comp_item;
	}
	public int GetDropItem1()
	{
		return m_drop_item_1;
	}
	public int GetDropItem2()
	{
		return m_drop_item_2;
	}
	public int GetDropItem3()
	{
		return m_drop_item_3;
	}
	public int GetDropItem4()
	{
		return m_drop_item_4;
	}

	// public methods
	public void SetCompItem (int item)
	{
		m_comp_item = item;
	}
	/// <summary>
	/// These setters change only their own slot and do not re-evaluate completion.
	/// </summary>
	public void SetDropItem1 (int item)
	{
		m_drop_item_1 = item;
	}
	public void SetDropItem2 (int item)
	{
		m_drop_item_2 = item;
	}
	public void SetDropItem3 (int item)
	{
		m_drop_item_3 = item;
	}
	public void SetDropItem4 (int item)
	{
		m_drop_item_4 = item;
	}
}
