/*
 * Shows the shop's set-item list in a table view and runs the purchase flow for each set. When
 * enabled, a coroutine waits for the panel's activate animation and the tutorial, requests the
 * list, then hands this object to the table view as its data source, which calls GetTableItemCount
 * and GetTableItemObject to build rows. Each built row registers a refresh delegate in m_ui_apply,
 * which Update runs every frame to keep the remaining-count and sale-period labels current.
 * Tapping a row opens one shared confirm popup created in Awake, whose Yes handler checks period,
 * count and balance before sending the buy request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AppShopSetItemScrollComponent : aeMonoBehaviourBase, aeTableViewDataInterface
{
    private delegate void UIApply();

    private const string POPUP_TITLE = "アイテム購入";

	private const string UI_PATH = "2D/UI/Prefab/UIP_SetItemList";

	private UnityEngine.GameObject m_prefab;

	private aeUITableViewComponent m_table_view;

	private AppShopSetItemTable[] m_set_item_list;

	/// <summary>
	/// One refresh delegate per set item, indexed like m_set_item_list; a slot stays null until its
	/// row is built.
	/// </summary>
	private AppShopSetItemScrollComponent.UIApply[] m_ui_apply;

	private AppPopUpWindow m_buy_popup;

	private float m_active_animation_time;

	private void Awake()
	{
		this.m_prefab = aeResource.Load<UnityEngine.GameObject>("2D/UI/Prefab/UIP_SetItemList");
		aeUIAnimationComponent component = base.GetComponent<aeUIAnimationComponent>();
		// The coroutine waits this long before requesting items, so the list fills in after the
		// panel's activate animation.
		this.m_active_animation_time = base.animation.GetClip(component.ACTIVE_ANIMATION_NAME).length;
		this.m_buy_popup = new AppPopUpWindow();
		this.m_buy_popup.SetButtonCount(2);
		this.m_buy_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]
		{
			AppPopUpWindow.eButtonCollor.Blue,
			AppPopUpWindow.eButtonCollor.Red
		});
		this.m_buy_popup.SetButtonType(new AppPopUpWindow.eButtonType[]
		{
			AppPopUpWindow.eButtonType.No,
			AppPopUpWindow.eButtonType.Yes
		});
		this.m_buy_popup.SetTitleText("アイテム購入");
		// Empty delegates for now; ShowBuyItemPopup replaces them with handlers bound to the
		// chosen item each time it opens.
		this.m_buy_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[2]);
		this.m_buy_popup.Create();
	}

	private void OnEnable()
	{
		base.StartCoroutine(this.Setting());
	}

	private void Update()
	{
		// Null until the item list arrives, and stays null when the shop had no items.
		if (this.m_ui_apply == null)
		{
			return;
		}
		for (int i = 0; i < this.m_ui_apply.Length; i++)
		{
			if (!(this.m_ui_apply[i] == null))
			{
				this.m_ui_apply[i]();
			}
		}
	}

	private System.Collections.IEnumerator Setting()
	{
		AppItemTableComponent table = base.GetComponent<AppItemTableComponent>();
		this.m_table_view = table.GetObjectFromKey("TableView").GetComponent<aeUITableViewComponent>();
		this.m_table_view.Reset();
		float active_time = UnityEngine.Time.time;
		while (UnityEngine.Time.time - active_time < this.m_active_animation_time)
		{
			yield return null;
		}
		while (!AppShopScene.IsTutorialEnd())
		{
			yield return null;
		}
		AppShopSetItemHelper.RequestShopItem(delegate
		{
			this.m_set_item_list = AppShopSetItemHelper.GetItemList();
			// With no items, m_ui_apply stays null and the table view is not initialized here, so
			// Update does nothing.
			if (this.m_set_item_list.Length == 0)
			{
				AppShopPopup.ShowLogPopup("アイテム購入", "販売中のアイテムがありません。");
			}
			else
			{
				this.m_ui_apply = new AppShopSetItemScrollComponent.UIApply[this.m_set_item_list.Length];
				this.m_table_view.Initialize(this);
			}
			// Runs for both outcomes, turning the footer's UI camera back on once the response is
			// handled.
			aeLayerManager.SetUICameraActive(AppFooterUI.GetInstance().GetHandleID(), true);
		});
		yield break;
	}

	private void ShowBuyItemPopup(AppShopSetItemTable item)
	{
		List<string> notBuyNames = this.GetNotBuyNames(item);
		// If receiving the set would push any holding over its cap, only a notice listing those
		// items, each after a blank line, is shown and no confirm popup opens.
		if (notBuyNames.Count > 0)
		{
			string text = "所持上限のアイテムがあります。";
			for (int i = 0; i < notBuyNames.Count; i++)
			{
				string text2 = text;
				text = string.Concat(new string[]
				{
					text2,
					"\n\n",
					notBuyNames[i]
				});
			}
			AppShopPopup.ShowLogPopup("アイテム購入", text);
		}
		else
		{
			string itemCategoryName = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
			string itemCategoryUnitName = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
			this.m_buy_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
			{
				new AppPopUpWindow.OnButtonDownDelegate(AppShopPopup.HiddenPopup),
				delegate(AppPopUpWindow popup_window, aeUIButtonComponent popup_button)
				{
					// The sale period is checked again on Yes, since it can end while the popup is
					// open.
					if (!item.isShowDate())
					{
						popup_window.Hidden(delegate(AppPopUpWindow a)
						{
							AppShopPopup.ShowLogPopup("アイテム購入", "購入期間を過ぎました。");
						});
						return;
					}
					// Disabling the Yes collider blocks repeat taps while the request runs; each
					// branch below re-enables it inside its hide callback.
					popup_button.collider.enabled = false;
					if (this.GetAvailableCount(item) == 0)
					{
						popup_window.Hidden(delegate(AppPopUpWindow a)
						{
							popup_button.collider.enabled = true;
							AppShopPopup.ShowLogPopup("アイテム購入", "これ以上購入できません。");
						});
					}
					else if (AppUser.GetUser().GetAllStone() < item.GetPrice())
					{
						// Not enough stones: after hiding, the stone purchase popup opens, and its
						// callback reopens this confirm popup for the same item.
						popup_window.Hidden(delegate(AppPopUpWindow a)
						{
							popup_button.collider.enabled = true;
							AppShopPopup.ShowBuyPurchasePopup(delegate
							{
								this.ShowBuyItemPopup(item);
							}, null);
						});
					}
					else
					{
						// The popup stays open until the server answers; the hide and the success
						// notice run in the request callback.
						AppShopSetItemHelper.RequestBuyItem(item.GetID(), delegate
						{
							popup_window.Hidden(delegate(AppPopUpWindow a)
							{
								popup_button.collider.enabled = true;
								AppShopPopup.ShowLogPopup("アイテム購入", "購入しました。");
							});
						});
					}
				}
			});
			// Main text names the set, the stone category and the price with its unit.
			this.m_buy_popup.SetMainText(string.Concat(new object[]
			{
				item.GetName(),
				"を\n",
				itemCategoryName,
				" ",
				item.GetPrice(),
				itemCategoryUnitName,
				"で\n購入しますか？"
			}));
			this.m_buy_popup.Show();
		}
	}

	private int GetAvailableCount(AppShopSetItemTable item)
	{
		// Remaining purchases are the set's limit minus this user's buy history, e.g. limit 3 with
		// 1 bought gives 2. A negative result is shown as unlimited by the row refresh delegate.
		return item.GetAvailableCount() - AppSetItemHistoryList.GetBuyCount(item.GetID());
	}

	private void SetIcon(AppItemTableComponent table, AppShopSetItemTable.ItemTable[] item)
	{
		// Fills up to three slots, Left, Center and Right; a set with more than three entries
		// shows only the first three, and slots past its entry count are hidden.
		for (int i = 0; i < 3; i++)
		{
			string key = string.Empty;
			if (i == 0)
			{
				key = "Left";
			}
			if (i == 1)
			{
				key = "Center";
			}
			if (i == 2)
			{
				key = "Right";
			}
			AppItemTableComponent component = table.GetObjectFromKey(key).GetComponent<AppItemTableComponent>();
			AppUITextureComponent component2 = component.GetObjectFromKey("Icon").GetComponent<AppUITextureComponent>();
			AppNumberComponent component3 = component.GetObjectFromKey("Num").GetComponent<AppNumberComponent>();
			if (item.Length >= i + 1)
			{
				component2.ChangeImage(AppItemCategory.GetItemCategory(item[i].CategoryID));
				component3.SetNumber(item[i].Count);
			}
			else
			{
				component.SetActive(false);
			}
		}
	}

	private List<string> GetNotBuyNames(AppShopSetItemTable item)
	{
		AppUserData user = AppUser.GetUser();
		AppShopSetItemTable.ItemTable[] item2 = item.GetItem();
		List<string> list = new List<string>();
		// First pass: start each category total at the user's current holding and add every entry
		// of the set, so two entries of one category add together.
		int num = AppUserCardManager.GetInstance().GetCardList().Count;
		int num2 = user.GetContinueTicket();
		int num3 = user.GetFreeGachaPoint();
		int num4 = user.GetGachaTicket();
		int num5 = user.GetMoney();
		int num6 = user.GetHealTicket();
		for (int i = 0; i < item2.Length; i++)
		{
			switch ((AppItemCategory.eItemCategoryID)item2[i].CategoryID)
			{
			case AppItemCategory.eItemCategoryID.Card:
				num += item2[i].Count;
				break;
			case AppItemCategory.eItemCategoryID.ContinueTicket:
				num2 += item2[i].Count;
				break;
			case AppItemCategory.eItemCategoryID.GachaPoint:
				num3 += item2[i].Count;
				break;
			case AppItemCategory.eItemCategoryID.GachaTicket:
				num4 += item2[i].Count;
				break;
			case AppItemCategory.eItemCategoryID.Money:
				num5 += item2[i].Count;
				break;
			case AppItemCategory.eItemCategoryID.StaminaTicket:
				num6 += item2[i].Count;
				break;
			}
		}
		List<string> list2 = new List<string>();
		// Second pass: build each entry's display name and list it if its category's projected
		// total exceeds the cap, e.g. 8 continue tickets held plus 3 in the set is 11, over a cap
		// of 10.
		for (int j = 0; j < item2.Length; j++)
		{
			AppItemCategory.eItemCategoryID eItemCategoryID = (AppItemCategory.eItemCategoryID)item2[j].CategoryID;
			string itemName = string.Concat(new object[]
			{
				AppItemCategory.GetItemCategoryName(eItemCategoryID, item2[j].ItemID),
				" ",
				item2[j].Count,
				AppItemCategory.GetItemCategoryUnitName(eItemCategoryID)
			});
			// Entries whose name, count and unit text match an earlier one are checked once, so
			// the result has no duplicates.
			if (!list2.Contains(itemName))
			{
				list2.Add(itemName);
				// Categories without a case here are never reported; cards compare against the
				// user's possession limit rather than a config maximum.
				switch (eItemCategoryID)
				{
				case AppItemCategory.eItemCategoryID.Card:
					if (num > user.GetCardPossession())
					{
						list.Add(itemName);
					}
					break;
				case AppItemCategory.eItemCategoryID.ContinueTicket:
					if (num2 > AppMasterConfig.GetMaxContinueItemCount())
					{
						list.Add(itemName);
					}
					break;
				case AppItemCategory.eItemCategoryID.GachaPoint:
					if (num3 > AppMasterConfig.GetMaxGachaPoint())
					{
						list.Add(itemName);
					}
					break;
				case AppItemCategory.eItemCategoryID.GachaTicket:
					if (num4 > AppMasterConfig.GetMaxGachaItemCount())
					{
						list.Add(itemName);
					}
					break;
				case AppItemCategory.eItemCategoryID.Money:
					if (num5 > AppMasterConfig.GetMaxMoney())
					{
						list.Add(itemName);
					}
					break;
				case AppItemCategory.eItemCategoryID.StaminaTicket:
					if (num6 > AppMasterConfig.GetMaxStaminaItemCount())
					{
						list.Add(itemName);
					}
					break;
				}
			}
		}
		return list;
	}

	public UnityEngine.GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
	{
		// Each call builds a fresh copy of the prefab loaded in Awake.
		UnityEngine.GameObject gameObject = aeGameObject.Copy<UnityEngine.GameObject>(this.m_prefab);
		AppItemTableComponent component = gameObject.GetComponent<AppItemTableComponent>();
		AppShopSetItemTable set_item = this.m_set_item_list[index];
		string itemCategoryName = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
		string itemCategoryUnitName = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
		UILabel component2 = component.GetObjectFromKey("Name").GetComponent<UILabel>();
		component2.text = set_item.GetName();
		UILabel component3 = component.GetObjectFromKey("Price").GetComponent<UILabel>();
		component3.text = itemCategoryName + " " + set_item.GetPrice() + itemCategoryUnitName;
		UILabel note = component.GetObjectFromKey("Note").GetComponent<UILabel>();
		UILabel time_limit = component.GetObjectFromKey("TimeLimit").GetComponent<UILabel>();
		AppItemTableComponent component4 = component.GetObjectFromKey("Icon").GetComponent<AppItemTableComponent>();
		this.SetIcon(component4, set_item.GetItem());
		aeUIButtonComponent button = component.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
		// Taps do nothing once the sale period has ended.
		button.RegistrButtonActionEvent(delegate(aeUIButtonComponent call)
		{
			if (set_item.isShowDate())
			{
				this.ShowBuyItemPopup(set_item);
			}
		});
		// Stored under the row index so Update reruns it every frame and the labels follow the
		// count and period live.
		this.m_ui_apply[index] = delegate
		{
			if (this.GetAvailableCount(set_item) < 0)
			{
				note.text = "何回でも購入可能";
			}
			else if (this.GetAvailableCount(set_item) == 0)
			{
				note.text = "購入不可";
				// The state check makes disabling happen once; nothing in this delegate re-enables
				// the button.
				if (button.GetButtonState() != aeUIButtonComponent.eButtonStatus.Disabled)
				{
					button.SetButtonState(aeUIButtonComponent.eButtonStatus.Disabled);
					button.SetButtonEnabled(false);
				}
			}
			else
			{
				note.text = this.GetAvailableCount(set_item) + "回まで購入可能";
			}
			if (set_item.isShowDate())
			{
				time_limit.text = set_item.GetShowDate();
			}
			else
			{
				time_limit.text = "購入期間を過ぎました。";
				if (button.GetButtonState() != aeUIButtonComponent.eButtonStatus.Disabled)
				{
					button.SetButtonState(aeUIButtonComponent.eButtonStatus.Disabled);
					button.SetButtonEnabled(false);
				}
			}
		};
		return gameObject;
	}

	public UnityEngine.Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
	{
		// Uses the prefab's bounds relative to the table transform: half extents times four,
		// divided by screen height, e.g. extents (100, 30) on a 600 pixel screen give (0.667,
		// 0.2).
		return NGUIMath.CalculateRelativeWidgetBounds(this.m_table_view.transform, this.m_prefab.transform, true).extents * 4f / aeViewPort.GetScreenHeight();
	}

	public int GetTableItemCount(aeUITableViewComponent table_view)
	{
		// m_set_item_list is assigned before the table view is initialized with this source.
		return this.m_set_item_list.Length;
	}
}
