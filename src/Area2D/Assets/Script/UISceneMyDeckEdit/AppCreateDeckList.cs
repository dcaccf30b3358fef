/*
 * Builds the deck display as one card object under each of the Left, Center and Right children of
 * the "Deck" panel object. LoadExecution is polled and first waits for the deck's List-size card
 * materials. CreateCardObjects then wires a button and a detail popup to each card and sets its
 * texture from those materials. CostSetting shows the deck's summed cost next to the user's deck
 * cost limit. SetSceneContentsActive turns the card buttons on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppCreateDeckList : AppBaseUISceneHelper
{
	private const string DECK_EDITOR_OBJECT_NAME = "Deck";
	private const string COST_SUM_OBJECT_NAME = "Cost";
	private const string DECK_LIST_PREFAB_PATH = "2D/UI/Prefab/UIP_Deck_Card";

	private GameObject[] m_card_objects;
	private aeUIButtonComponent[] m_buttons;
	private int[] m_deck;
	private GameObject m_prefab;
	private bool m_material_create_start;

	public AppCreateDeckList() : this(AppUserCardManager.GetInstance().GetDeck())
	{
	}

	public AppCreateDeckList(int[] deck)
	{
		m_deck = deck;
		aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
		m_prefab = aeResource.Load<GameObject>(DECK_LIST_PREFAB_PATH);
	}

	/// <summary>
	/// A polled step: the first call only starts material creation for the deck's resource IDs and
	/// returns. Later calls return early until the material manager reports creation ended. Only
	/// then is LoadCompleted called, so loading takes at least two calls.
	/// </summary>
	override public void LoadExecution()
	{
		base.LoadExecution();

		if (!m_material_create_start)
		{
			m_material_create_start = true;
			AppCardMaterialManager.GetInstance().CreateMaterials(new List<int>(AppDeckHelper.GetResourceIDList(m_deck)), AppCardAssetManager.eCardSize.List);
			return;
		}

		if (!AppCardMaterialManager.GetInstance().IsCreateEnd())
		{
			return;
		}

		LoadCompleted();
	}

	/*
	 * デッキのカードオブジェクトの生成
	 */
	public GameObject[] CreateCardObjects()
	{
		// デッキ表示のルートになるオブジェクト
		GameObject root_object = FindUnderPanelObject(DECK_EDITOR_OBJECT_NAME);

		// それぞれのポジションのルートになるオブジェクト取得
		GameObject[] position_objects = new GameObject[]{
			aeGameObject.GetObjectChild(root_object, AppDeckHelper.eCardPosition.Left.ToString()),
			aeGameObject.GetObjectChild(root_object, AppDeckHelper.eCardPosition.Center.ToString()),
			aeGameObject.GetObjectChild(root_object, AppDeckHelper.eCardPosition.Right.ToString()),
		};

		// There is one button per position, and m_deck[i] is read for each position index, so the
		// deck must hold at least three entries.
		m_buttons = new aeUIButtonComponent[position_objects.Length];

		// ポジションごとにカードを生成
		for (int i = 0; i < position_objects.Length; ++i)
		{
			// プレハブをコピー
			GameObject card = aeGameObject.Copy<GameObject>(m_prefab);

			// The copy is parented first and then reset, so it sits exactly at its position
			// object's origin.
			aeGameObject.AddChild(position_objects[i], card);
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = Vector3.zero;

			// カード情報の設定
			AppUserCard master_card = AppUserCardManager.GetInstance().GetCardData(m_deck[i]);
			AppDeckHelper.AppearanceSetting(master_card, card, m_deck, AppDeckHelper.eCardListStatus.Set);

			// ボタンの設定
			var table_component = aeGameObject.GetComponent<AppItemTableComponent>(card);
			m_buttons[i] = aeGameObject.GetComponent<aeUIButtonComponent>(table_component.GetObjectFromKey(AppDeckHelper.eCardListStatus.Button.ToString()));

			// クリック時にカード情報他表示
			AppCardDetailsComponent details = aeGameObject.AddComponent<AppCardDetailsComponent>(m_buttons[i].gameObject);
			details.SetTrigger(AppCardDetailsComponent.eTrigger.Click);
			details.SetCard(master_card);
			// master_card and card are declared inside the loop body, so each callback captures
			// its own slot. Pressing OK in a popup redraws only that card.
			details.SetOnOkButton((int id) =>
			{
				// デッキ情報の再設定
				AppDeckHelper.AppearanceSetting(master_card, card, m_deck, AppDeckHelper.eCardListStatus.Set);
			});

			// カード画像の設定
			var texture = aeGameObject.GetComponent<UITexture>(table_component.GetObjectFromKey(AppDeckHelper.eCardListStatus.SkillThumbnail.ToString()));
			// The texture comes from the materials requested in LoadExecution, which use the same
			// List card size.
			AppCardMaterialManager.GetInstance().SetCardTexture(texture, master_card.GetResourceID(), AppCardAssetManager.eCardSize.List);
		}

		return position_objects;
	}

	/*
	 * デッキのコスト表示
	 */
	public void CostSetting()
	{
		GameObject cost = FindUnderPanelObject(COST_SUM_OBJECT_NAME);
		AppNumberComponent cost_num = cost.GetComponentInChildren<AppNumberComponent>();
		// Sums the cost of every deck entry; for example, costs 3, 5 and 4 give 12. The user's
		// deck cost is then set as the common number beside it.
		int sum = 0;

		for (int i = 0; i < m_deck.Length; ++i)
		{
			AppUserCard card = AppUserCardManager.GetInstance().GetCardData(m_deck[i]);
			sum += card.GetCost();
		}

		cost_num.SetNumber(sum);
		cost_num.SetCommonNumber(AppUser.GetUser().GetDeckCost());
	}

	/*
	 * 外部から有効情報の更新
	 */
	override public void SetSceneContentsActive(bool active)
	{
		base.SetSceneContentsActive(active);

		// m_buttons stays null until CreateCardObjects runs, so before that only the base state
		// changes.
		if (null != m_buttons)
		{
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				m_buttons[i].SetButtonEnabled(active);
			}
		}
	}

	public override void Release()
	{
		base.Release();

		// Entries are null-checked one by one before deletion; the array is then dropped.
		if (null != m_card_objects)
		{
			for (int i = 0; i < m_card_objects.Length; ++i)
			{
				if (null != m_card_objects[i])
				{
					aeGameObject.Delete(m_card_objects[i]);
				}
			}
			m_card_objects = null;
		}

		m_deck = null;
		m_buttons = null;
	}
}
