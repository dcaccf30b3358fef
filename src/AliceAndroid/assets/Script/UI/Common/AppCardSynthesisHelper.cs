/*
 * A singleton table source for card synthesis that always reports ten rows. Each row shows a
 * card's Icon-size image and level, and rows beyond the card list hide both. It also keeps a base
 * card that callers store with SetBaseCard and read back with GetBaseCard.
 */
using UnityEngine;

public class AppCardSynthesisHelper : AppBaseCardPreviewSelectHelper
{
	public const int MAX_SELECT_NUM = 10;         /// 最大合成押下数
	
    private AppUserCard m_base_card;              /// ベースカード

	private const int LIST_SHOW_MAX = 10;         /// リストに表示される最大アイテム数
	
	public AppCardSynthesisHelper()
	{
		m_not_delete_scene_array = new string[]
		{
			"UI_CardSynthesisSelectScene",
			"UI_CardSynthesisResultScene",
			"UI_CardSynthesisTopScene",
		};
	}
	
	/// <summary>
	/// シングルトンのゲットメソッド
	/// </summary>
	public static new AppCardSynthesisHelper GetInstance ()
	{
		if (m_instance == null) {
			m_instance = new AppCardSynthesisHelper ();
		}
		
		// m_instance is shared through the base class, so if it already holds another helper type,
		// the as cast returns null instead of creating this one.
		return m_instance as AppCardSynthesisHelper;
	}
	
    #region セッター・ゲッター系
    
    /// <summary>
    /// ベースカードのスナップショットを取得する(合成後に取得)
    /// </summary>
    /// <returns>The base card.</returns>
    public AppUserCard GetBaseCard()
    {
        // Returns whatever SetBaseCard last stored, or null before any call.
        return m_base_card;
    }

    public void SetBaseCard(AppUserCard base_card)
    {
        m_base_card = base_card;
    }
    
    #endregion
	
	#region テーブルビューオーバーライト制御
	/*
	 * テーブルビューに関してのオーバーライト
	 */
	public override int GetTableItemCount ( aeUITableViewComponent table_view)
	{
		// Fixed count regardless of the length of m_card_list; extra rows are shown empty.
		return LIST_SHOW_MAX;
	}
	
	public override GameObject GetTableItemObject ( int index, aeUITableViewComponent table_view )
	{
		//テーブルアイテムとして取得
		GameObject ret_object = aeGameObject.Copy<GameObject> (m_prefab);
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(ret_object);
		
		GameObject image = item_table.GetObjectFromKey(eMaterialCardContents.Image.ToString());
		GameObject lv    = item_table.GetObjectFromKey(eMaterialCardContents.Level.ToString());
		
		// Covers rows past the end of the list, and every row when the list is null.
		if(null != m_card_list && m_card_list.Length > index)
		{

			UITexture texture = aeGameObject.GetComponent<UITexture>(image);
			// Takes effect only if an Icon material for this id already exists; otherwise the
			// image is left as copied from the prefab.
			AppCardMaterialManager.GetInstance().SetCardTexture(texture, m_card_list[index].GetResourceID(), AppCardAssetManager.eCardSize.Icon);
			
			// レベルの数値を設定
			AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>(lv);
			num.SetNumber(m_card_list[index].GetLevel());
			
			//	表示のリクエスト
			image.SetActive(true);
			lv.SetActive(true);
		}
		else
		{
			// 表示Offのリクエスト
			image.SetActive(false);
			lv.SetActive(false);
		}
		
		
		
		return ret_object;
	}

	#endregion
}
