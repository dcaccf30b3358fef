/*
 * Fills the card collection list, where only cards the user has a record of get real images.
 * CreateLoadList gathers the distinct resource ids to load and refreshes the new-card list.
 * GetTableItemObject builds each row: a recorded card takes its List-size material at once or
 * shows a loading texture and waits. An unrecorded card shows a no-collect texture with its button
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 図鑑用のリストクリエイター
/// 獲得済みのカードのみに色を付けることを知っている
/// </summary>
public class AppCardPictureBookListCreator : AppCardListCreator
{
	/// <summary>
	/// Null when the user has no new cards; it is passed on to AppearanceSetting.
	/// </summary>
	private List<int> m_new_masters;

	public AppCardPictureBookListCreator(AppMasterCard[] cards) :
		base(new List<AppCardDataInterface>(cards))
	{
		// カード図鑑用のリストに設定する
		m_details_component_type = typeof(AppCardPictureBookComponent);
	}

	/// <summary>
	/// 必要なリストを展開して返します
	/// </summary>
	protected override int[] CreateLoadList()
	{
		// 重複を避けるためにリストに検索をかけつつカード画像番号を取得する
		var ret = new List<int>();
		// Several cards may share a resource id, so each id is added once; e.g. recorded cards
		// with ids 5, 5 and 7 give [5, 7].
		for(int i = 0 ; i < m_cards.Count ; ++i)
		{
			// 獲得しているカードのみ取得する
			if(AppUserCardManager.GetInstance().HasRecord(m_cards[i].GetMasterID()))
			{
				var id = m_cards[i].GetResourceID();
				if(!ret.Contains(id))
				{
					ret.Add(id);
				}
			}
		}

		// 新着マスタ情報を更新
		if (AppUserCardManager.GetInstance().HasNewCards())
		{
			m_new_masters = AppUserCardManager.GetInstance().GetNewMasters();
		}
		else
		{
			m_new_masters = null;
		}
		return ret.ToArray();
	}

	public override GameObject GetTableItemObject (int index, AppCardListViewComponent table_view)
	{
		// Row objects are taken from disabled ones and reactivated rather than newly created.
		m_cached_objects[index] = GetDisableObject();
		m_cached_objects[index].SetActive(true);

		var item_table = aeGameObject.GetComponent<AppItemTableComponent>(m_cached_objects[index]);
		// どのオブジェクトに貼り込むかわからないので登録
		m_ui_textures[index] = aeGameObject.GetComponent<AppUITextureComponent>(item_table.GetObjectFromKey(AppDeckHelper.eCardListStatus.SkillThumbnail.ToString()));
		var record_flg = AppUserCardManager.GetInstance().HasRecord(m_cards[index].GetMasterID());

		if(record_flg)
		{
			// 外部に論理的に作られているマテリアルから当てはめる
			var apply = AppCardMaterialManager.GetInstance().SetCardTextureImmidate(m_ui_textures[index], m_cards[index].GetResourceID(), AppCardAssetManager.eCardSize.List, m_flag.IsOn((int)eFlag.RequestSort));
			// With no material yet, a loading texture chosen by attack type is shown in the
			// meantime.
			if(!apply)
			{
				m_ui_textures[index].SetLoadingTexture(m_cards[index].GetAttackType());

				// テクスチャ適用待ちリストに登録する
				if(!m_texture_appry_wait_list.ContainsKey(m_ui_textures[index]))
				{
					// The wait list maps each UI texture to the resource id it should show; when a
					// row is reused for another card, its entry is overwritten below.
					m_texture_appry_wait_list.Add(m_ui_textures[index], m_cards[index].GetResourceID());
				}
				// すでにキーを持っていて値（リソースID）が更新された場合はここにも登録する
				else
				{
					m_texture_appry_wait_list[m_ui_textures[index]] = m_cards[index].GetResourceID();
				}
			}

			// 取得済みであることを教えておく
			m_ui_textures[index].SetNoRecordFlag(false);
		}
		else
		{
			// 未取得のカードは未収集用のテクスチャを表示する
			m_ui_textures[index].SetNoCollectTexture();
		}

		// ボタンにリストのインデックスを登録していく
		m_buttons[index] = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(AppWeaponObject.eControlObjectID.Button.ToString()));
		m_buttons[index].SetID(index);
		// Cards without a record cannot be pressed.
		m_buttons[index].collider.enabled = record_flg;
	
		// AppearanceScripにCofig設定を適用する
		AddDetailsWindow(index);
		SetAppearance(index);

		return m_cached_objects[index];
	}

	protected override void SetAppearance(int index)
	{
		//	レアリティ表示オブジェクト作成ではデフォルト状態でOFFにしている
		AppDeckHelper.AppearanceSetting(
				m_cards[index], m_cached_objects[index], m_deck, m_new_masters,
				AppDeckHelper.eCardListStatus.Status,
				AppDeckHelper.eCardListStatus.Cost,
				AppDeckHelper.eCardListStatus.Level,
				AppDeckHelper.eCardListStatus.Expandable,
				AppDeckHelper.eCardListStatus.Set
				);
	}
	
	/// <summary>
	/// 絞り込みが発生した時の
	/// </summary>
	/// <param name="cards">Cards.</param>
	public void OnNarrowDowned(AppCardDataInterface[] cards)
	{
		m_contents_count = cards.Length;

		base.OnSorted(cards);
	}

	public override void Release()
	{
		base.Release();

		m_new_masters = null;
	}
}
