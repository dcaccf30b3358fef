/*
 * Lists the shop items of one category, set in m_category, and buys them with stones. Each time
 * the object is enabled, the Setting coroutine waits for the buy popup to be built and for the
 * open animation's length. It then reloads ticket counts and the shop item list, keeps the items
 * of this category and initializes the table, which calls back into the three table methods for
 * rows. A row's button opens the shared buy popup. Its Yes button either sends the buy request or,
 * when stones are short, goes through AppShopPopup's stone-purchase prompt and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * AppShopItemScrollComponent の責任と義務
 * @~japanese
 * @class AppShopItemScrollComponent
 * @brief AppShopItemScrollComponentクラス
 */
public class AppShopItemScrollComponent : aeMonoBehaviourBase, aeTableViewDataInterface
{
    private const string POPUP_TITLE = "アイテム購入";

    private const string UI_PATH = "2D/UI/Prefab/UIP_ScrollItem";
    
    // アイテムカテゴリ
    public AppItemCategory.eItemCategoryID m_category;

    // プレハブ
    private GameObject m_prefab;
    
    // アイテムリスト
    private List<AppShopItemTable> m_item_list = new List<AppShopItemTable>();
    
    // 数
    private AppNumberComponent m_number;

    // 大項目スクロールビューコンポーネント
    private aeUITableViewComponent m_table_view;

    // アイテム購入ポップアップ
    private AppPopUpWindow m_buy_item_popup = null;

    // 表示までにかかる時間
    private float m_active_animation_time;

    private void Awake()
    {
        // プレハブを取得
        m_prefab = aeResource.Load<GameObject>(UI_PATH);

        // 表示までにかかる時間を取得
        aeUIAnimationComponent animation_component = GetComponent<aeUIAnimationComponent>();
        // Only the clip's length is read here; Setting waits this long after each enable before
        // loading.
        m_active_animation_time = animation_component.animation.GetClip(animation_component.ACTIVE_ANIMATION_NAME).length;

        // Built once per component with a blue No button and a red Yes button. The null delegates
        // are placeholders that ShowBuyItemPopup replaces for each item before showing.
        m_buy_item_popup = new AppPopUpWindow();
        // ボタンの数を設定する
        m_buy_item_popup.SetButtonCount(2);
        // ボタンの色を設定する
        m_buy_item_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] {
                                                        AppPopUpWindow.eButtonCollor.Blue,
                                                        AppPopUpWindow.eButtonCollor.Red});
        // ボタンの種類を設定する
        m_buy_item_popup.SetButtonType(new AppPopUpWindow.eButtonType[] {
                                        AppPopUpWindow.eButtonType.No,
                                        AppPopUpWindow.eButtonType.Yes});
        // ポップアップのタイトルを設定する
        m_buy_item_popup.SetTitleText(POPUP_TITLE);
        // ボタンが押されたときにポップアップを消すようにする
        m_buy_item_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                                            null,
                                                            null });
        // ポップアップを生成する
        m_buy_item_popup.Create();
    }
    
    private void OnEnable()
    {
        // Runs on every enable, so the counts and the list are reloaded each time the panel is
        // shown.
        StartCoroutine(Setting());
    }
    
    // UIを表示するまで待つ
    private IEnumerator Setting()
    {
        // 購入ポップアップの初期化が終わるのを待つ
        while (m_buy_item_popup.IsCreated() == false)
        {
            yield return null;
        }

        AppItemTableComponent table = gameObject.GetComponent<AppItemTableComponent>();
        m_number = table.GetObjectFromKey("Num").GetComponent<AppNumberComponent>();
        m_table_view = table.GetObjectFromKey("TableView").GetComponent<aeUITableViewComponent>();
        m_table_view.Reset();

        float active_time = Time.time;
        // Time.time is read once, and the loop yields every frame until the animation length has
        // passed, so loading starts after the panel's open animation.
        while ((Time.time - active_time) < m_active_animation_time)
        {
            yield return null;
        }
        // リストをクリア
        m_item_list.Clear();
        // Setting Capacity to 0 also drops the list's storage, not just its contents.
        m_item_list.Capacity = 0;
        // テキストを更新
        if (m_category == AppItemCategory.eItemCategoryID.StaminaTicket)
        {
            // Only stamina and continue tickets update the count; for other categories the number
            // keeps its previous value.
            m_number.SetNumber(AppUser.GetUser().GetHealTicket());
        }
        if (m_category == AppItemCategory.eItemCategoryID.ContinueTicket)
        {
            m_number.SetNumber(AppUser.GetUser().GetContinueTicket());
        }
        // リクエストを送る
        AppShopItemHelper.RequestShopItem(() =>
        {
            // 取得したリストを追加
            AppShopItemTable[] list = AppShopItemHelper.GetItemList();
            // Keeps the items whose category ID equals this component's category, in the order
            // they were returned.
            for (int ii = 0; ii < list.Length; ++ii)
            {
                // カテゴリIDが同じだったらリストに追加
                if (list[ii].GetCategoryID() == (int)m_category)
                {
                    m_item_list.Add(list[ii]);
                }
            }
            // The footer camera is turned on only after the table is built.
            m_table_view.Initialize(this);
            // カメラをアクティブにする
            aeLayerManager.SetUICameraActive(AppFooterUI.GetInstance().GetHandleID(), true);
        });
    }
    
    // アイテム購入ポップアップを表示
    private void ShowBuyItemPopup(AppShopItemTable item)
    {
        // Checked before the prompt is shown, so a purchase that would pass the holding limit
        // never reaches the buy request.
        if (!IsBuy(item))
        {
            AppShopPopup.ShowLogPopup(POPUP_TITLE, "これ以上所持できません。");
            return;
        }
        // Prices are shown with the stone category's name and unit, because items are paid for in
        // stones.
        string category_name = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
        string unit_name = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
        m_buy_item_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
        {
            // 左のボタンを押したとき
            (popup_window, popup_button) =>
            {
                popup_window.Hidden();
            },
            // 右のボタンを押したとき
            (popup_window, popup_button) =>
            {
                // The Yes button's collider is disabled so repeated taps cannot send a second
                // request, and every path re-enables it after the popup finishes hiding. When
                // stones are short, the popup hides and the stone-purchase prompt opens; that
                // prompt's success callback calls ShowBuyItemPopup again for the same item.
                popup_button.collider.enabled = false;
                // 聖石が足りなかったら
                if (AppUser.GetUser().GetAllStone() < item.GetPrice())
                {
                    // ポップアップを消した後に
                    popup_window.Hidden((a) =>
                    {
                        // ボタンを有効化
                        popup_button.collider.enabled = true;
                        // 不足ポップアップを表示
                        AppShopPopup.ShowBuyPurchasePopup(() =>
                        {
                            // アイテム購入ポップアップを表示
                            ShowBuyItemPopup(item);
                        }, null);
                    });
                }
                else
                {
                    // リクエストを送る
                    AppShopItemHelper.RequestBuyItem(item.GetID(), () =>
                    {
                        if (m_category == AppItemCategory.eItemCategoryID.StaminaTicket)
                        {
                            // The ticket total is updated locally. For example, with 3 stamina
                            // tickets held and an item count of 5, 8 is stored with SetHealTicket
                            // and shown.
                            int count = AppUser.GetUser().GetHealTicket() + item.GetCount();
                            // 持ち数が変わったらアップデート
                            AppUser.GetUser().SetHealTicket(count);
                            m_number.SetNumber(count);
                        }
                        if (m_category == AppItemCategory.eItemCategoryID.ContinueTicket)
                        {
                            int count = AppUser.GetUser().GetContinueTicket() + item.GetCount();
                            // 持ち数が変わったらアップデート
                            AppUser.GetUser().SetContinueTicket(count);
                            m_number.SetNumber(count);
                        }
                        // ポップアップを消した後に
                        popup_window.Hidden((a) =>
                        {
                            // ボタンを有効化
                            popup_button.collider.enabled = true;
                            // 購入完了ポップアップを表示
                            AppShopPopup.ShowLogPopup(POPUP_TITLE, "購入しました。");
                        });
                    });
                }
            }
        });
        m_buy_item_popup.SetMainText(item.GetName() + "を\n" + category_name + " " + item.GetPrice() + unit_name + "で\n購入しますか？");
        m_buy_item_popup.Show();
    }

    private bool IsBuy(AppShopItemTable item)
    {
        AppUserData user = AppUser.GetUser();
        // Only continue and stamina tickets can be bought; any other category returns false. The
        // limit is inclusive: holding 8 with a max of 10 allows an item count of 2 (8+2=10) but
        // not 3.
        switch (item.GetCategoryID())
        {
            case (int)AppItemCategory.eItemCategoryID.ContinueTicket:
            {
                if ((user.GetContinueTicket() + item.GetCount()) <= AppMasterConfig.GetMaxContinueItemCount())
                {
                    return true;
                }
                break;
            }
            case (int)AppItemCategory.eItemCategoryID.StaminaTicket:
            {
                if ((user.GetHealTicket() + item.GetCount()) <= AppMasterConfig.GetMaxStaminaItemCount())
                {
                    return true;
                }
                break;
            }
        }

        return false;
    }

    public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
    {
        // Every row copies the same prefab, which matches GetTableItemSize's measurement of
        // m_prefab.
        GameObject item_object = aeGameObject.Copy(m_prefab);
        AppItemTableComponent category = item_object.GetComponent<AppItemTableComponent>();
        AppShopItemTable item = m_item_list[index];

        string category_name = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
        string unit_name = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
        // アイテムのアイコン
        AppUITextureComponent item_icon = category.GetObjectFromKey("Icon").GetComponent<AppUITextureComponent>();
        // The icon comes from this component's category, not from the item's own category.
        item_icon.ChangeImage(m_category);
        // アイテムの名前
        UILabel item_name = category.GetObjectFromKey("Name").GetComponent<UILabel>();
        item_name.text = item.GetName();
        // アイテムの値段
        UILabel item_price = category.GetObjectFromKey("Price").GetComponent<UILabel>();
        // The price text joins the stone category name, a space, the comma-formatted price and the
        // stone unit name.
        item_price.text = category_name + " " + AppNumber.NumToCommaString(item.GetPrice()) + unit_name;
        // アイテムのコメント
        UILabel item_note = category.GetObjectFromKey("Note").GetComponent<UILabel>();
        item_note.text = item.GetNote();

        // 購入ボタン
        aeUIButtonComponent button = category.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
        button.RegistrButtonActionEvent(
        (call) =>
        {
            // The captured item is passed on so the prompt and its request refer to this row.
            ShowBuyItemPopup(item);
        });
        
        return item_object;
    }
    
    public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
    {
        // Every row gets the same size: the prefab's widget bounds relative to the table, extents
        // times 4, divided by screen height.
        return NGUIMath.CalculateRelativeWidgetBounds(m_table_view.transform, m_prefab.transform).extents * 4.0f / aeViewPort.GetScreenHeight();
    }
    
    public int GetTableItemCount(aeUITableViewComponent table_view)
    {
        // This is zero until the shop reply fills the list.
        return m_item_list.Count;
    }
}
