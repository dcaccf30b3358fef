/*
 * A singleton table source for card selling that always reports ten rows. Each row shows a card's
 * Icon-size image and level, and rows beyond the card list hide both.
 */
using UnityEngine;

public class AppCardSellHelper : AppBaseCardPreviewSelectHelper
{
	private const int LIST_SHOW_MAX = 10;         /// リストに表示される最大アイテム数
	public const int MAX_SELECT_NUM = 10;         /// 最大選択数
	
	public AppCardSellHelper()
	{
		m_not_delete_scene_array = new string[]
		{
			"UI_CardSellTopScene",
			"UI_CardSellSelectScene",
		};
	}
	
	/// <summary>
	/// シングルトンのゲットメソッド
	/// </summary>
	public static new AppCardSellHelper GetInstance ()
	{
		if (m_instance == null) {
			m_instance = new AppCardSellHelper ();
		}
		
		// m_instance is shared through the base class, so if it already holds another helper type,
		// the as cast returns null instead of creating this one.
		return m_instance as AppCardSellHelper;
	}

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
