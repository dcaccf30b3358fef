/*
 * Fills the store popup with a scrollable list of stone packs and runs the store purchase for a
 * tapped row. It supplies rows to the table view through the aeTableViewDataInterface methods. A
 * separate bonus prefab is used while the local purchase history leaves a pack with bonus
 * purchases. Show plays the open animation, then requests the pack list and initializes the table.
 * A shared AppPopUpWindow reports unsupported devices, cap overruns, cancellations and successes,
 * and the owner attaches its hooks through the Set methods.
 */
using UnityEngine;

/**
 * AppPurchasePopupComponent の責任と義務
 * @~japanese
 * @class AppPurchasePopupComponent
 * @brief PopupWindowを元に、具体的なアイテム情報を描画、管理する。
 */
public class AppPurchasePopupComponent : aeMonoBehaviourBase, aeTableViewDataInterface
{
    private const string UI_PATH = "2D/UI/Prefab/UIP_ScrollItem";
    private const string UI_PATH_BONUS = "2D/UI/Prefab/UIP_ScrollItem_2";
    private GameObject m_ui_prefab = null;
    private GameObject m_ui_bonus_prefab = null;
    private AppNumberComponent m_num;
    private aeUITableViewComponent m_table_view;
    private aeUIButtonComponent m_button;

    private AppStoneTable[] m_stone_list;
    private AppPopUpWindow m_popup;
    public delegate void Callback();
    private Callback m_buy_success = null;
    private Callback m_on_disable = null;

    private Callback m_open_popup = null;
    private Callback m_close_popup = null;

    private aeUIAnimationComponent m_window_animation;

    private void Awake()
    {
        m_ui_prefab = aeResource.Load<GameObject>(UI_PATH);
        m_ui_bonus_prefab = aeResource.Load<GameObject>(UI_PATH_BONUS);

        // ポップアップを作成する
        m_popup = new AppPopUpWindow();

        // ボタンの数を設定する
        m_popup.SetButtonCount(1);
        // ボタンの色を設定する
        m_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] {
                                            AppPopUpWindow.eButtonCollor.Red });
        // ボタンの種類を設定する
        m_popup.SetButtonType(new AppPopUpWindow.eButtonType[] {
                                            AppPopUpWindow.eButtonType.Confirmation});
        // ボタンが押されたときにポップアップを消すようにする
        m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                            (a, b) =>
                                            {
                                            m_popup.Hidden();
                                            }});

        // ポップアップのタイトルを設定する
        m_popup.SetTitleText("聖石購入");
        // ポップアップを生成する
        m_popup.Create();

        // Child objects are looked up by key in AppItemTableComponent, so the prefab must provide
        // the TableView, Num and Button keys.
        AppItemTableComponent item_table_component = GetComponent<AppItemTableComponent>();
        m_table_view = item_table_component.GetObjectFromKey("TableView").GetComponent<aeUITableViewComponent>();
        m_num = item_table_component.GetObjectFromKey("Num").GetComponent<AppNumberComponent>();
        m_button = item_table_component.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
        m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(gameObject);

        m_button.RegistrButtonActionEvent(
                        (button) =>
                        {
                            // Hides the window first, then calls m_close_popup; for
                            // AppOpenPurchasePopup that passes false to SetOtherUICameraActive and
                            // runs its close callback.
                            OnCloseButton(button);
                            if (m_close_popup != null)
                            {
                                m_close_popup();
                            }
                        });

        // This is registered on AppStorePurchase in every Awake; it resets the title and shows the
        // failure message in the shared popup.
        AppStorePurchase.SetCancelEvent(
        () =>
        {
            m_popup.SetTitleText("聖石購入");
            m_popup.SetMainText("購入できませんでした。");
            m_popup.Show();
        });
    }

    /**
     * 閉じるボタンが押されたら呼ばれる
     */
    private void OnCloseButton(aeUIButtonComponent button)
    {
        Hidden();
    }
    
    /**
     * ポップアップウインドウの表示領域外を押したら呼ばれる
     */
    private void OnDisable()
    {
        // OnDisable is a Unity message that runs when this behaviour is disabled or its object is
        // deactivated, and here it forwards to the owner's hook.
        if (m_on_disable != null)
        {
            m_on_disable();
        }
    }
    public void SetDisable(Callback callback)
    {
        m_on_disable = callback;
    }

    public void SetOpenPopup(Callback callback)
    {
        m_open_popup = callback;
    }
    public void SetClosePopup(Callback callback)
    {
        m_close_popup = callback;
    }

    public void SetBuySuccessCallback(Callback callback)
    {
        m_buy_success = callback;
    }

    private int GetAvailableCount(AppStoneTable stone)
    {
        // Gives the bonus purchases left: the pack's available count minus the purchases recorded
        // for its ID. For example, 3 available and 1 recorded gives 2, so the row uses the bonus
        // prefab, while 3 recorded gives 0 and the plain prefab. A negative result also counts as
        // no bonus.
        return stone.GetAvailableCount() - AppStoneHistoryList.GetBuyCount(stone.GetID());
    }

    private void BuyPurchase(AppStoneTable stone)
    {
        if (m_open_popup != null)
        {
            // The open hook fires before the checks, so the owner's OnOpen runs even when the
            // purchase is refused below.
            m_open_popup();
        }
        if (AppStorePurchase.IsSupport() == false)
        {
            m_popup.SetTitleText("課金サポート対象外のお知らせ");
            m_popup.SetMainText("お使いの端末設定では\n聖石(有料アイテム)の購入に関して、\nサポート対象外となります。\n\n端末のアカウント設定の見直しにより\n改善される場合がございます。");
            m_popup.Show();
            return;
        }
        // The cap check adds the pack count to the stones held. With a cap of 100, holding 90 and
        // buying 20 gives 110 and is refused, while buying 10 reaches exactly 100 and is allowed.
        if (AppUser.GetUser().GetAllStone() + stone.GetCount() > AppMasterConfig.GetMaxStone())
        {
            m_popup.SetTitleText("聖石購入");
            m_popup.SetMainText("聖石購入数上限を超えています。");
            m_popup.Show();
            return;
        }
        AppStorePurchase.BuyItem(stone.GetProductKey());
        AppStorePurchase.SetSuccessCallbak(
        () =>
        {
            if (m_buy_success != null)
            {
                m_buy_success();
            }
            // The message is built before the history count is raised below, so the bonus note
            // depends on whether this purchase itself still had a bonus left.
            string text = stone.GetName() + "を購入しました。";
            // ボーナス付きで購入できる場合は、特典の案内を追加する
            if (GetAvailableCount(stone) > 0)
            {
                text += "\n\n購入特典はプレゼントから\nお受け取りください。";
            }
            // Records one more purchase for this pack ID, which lowers GetAvailableCount for later
            // rows and messages.
            AppStoneHistoryList.SetBuyCount(stone.GetID(), (AppStoneHistoryList.GetBuyCount(stone.GetID()) + 1));
            m_popup.SetTitleText("聖石購入");
            m_popup.SetMainText(text);
            m_popup.Show();
            // ボタンをOKからハイドに変える
            m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                            (popup_window, popup_button) =>
                                            {
                                            // This delegate replaces the plain one for the success
                                            // message. After the window hides, the close hook
                                            // runs, the list is requested again so rows redraw
                                            // with the new counts, and the plain hide delegate is
                                            // restored for later messages.
                                            popup_window.Hidden(
                                                (a) =>
                                                {
                                                if (m_close_popup != null)
                                                {
                                                    m_close_popup();
                                                }
                                                    SetList(null);
                                                // ボタンをハイドに変える
                                                m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                                (c, b) =>
                                                {
                                                m_popup.Hidden();
                                                }});
                                                });
                                            }});
            m_num.SetNumber(AppUser.GetUser().GetAllStone());
        });
    }

    public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
    {
        // m_stone_list is set only inside SetList's reply, and that reply also initializes the
        // table, so rows are requested only after the list exists.
        AppStoneTable stone = m_stone_list[index];

        // Each row is a new copy of the prefab chosen for its pack, the same prefab
        // GetTableItemSize measures, so layout and content match.
        GameObject ui_object = aeGameObject.Copy(GetUIPrefab(stone));
        AppItemTableComponent table_component = ui_object.GetComponent<AppItemTableComponent>();
        
        AppUITextureComponent icon_component = table_component.GetObjectFromKey("Icon").GetComponent<AppUITextureComponent>();
        icon_component.ChangeImage(AppItemCategory.eItemCategoryID.Stone);
        // 名前を変える
        table_component.GetObjectFromKey("Name").GetComponent<UILabel>().text = stone.GetName();
        // 値段を変える
        string number = "￥" + AppNumber.NumToCommaString(stone.GetPrice());
        table_component.GetObjectFromKey("Price").GetComponent<UILabel>().text = number;
        table_component.GetObjectFromKey("Note").GetComponent<UILabel>().text = stone.GetDescription();

        // 決定ボタンを押したら
        aeUIButtonComponent button = table_component.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
        button.RegistrButtonActionEvent(
        (call) =>
        {
            BuyPurchase(stone);
        });
        if (GetAvailableCount(stone) > 0)
        {
            table_component.GetObjectFromKey("Special").GetComponent<UILabel>().text = stone.GetText();
        }
        return ui_object;
    }

    public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
    {
        // The size is the chosen prefab's widget bounds relative to the table: extents times 4,
        // divided by screen height. For example, extents of (100, 50) on an 800-pixel-high screen
        // give (0.5, 0.25).
        return NGUIMath.CalculateRelativeWidgetBounds(m_table_view.transform, GetUIPrefab(m_stone_list[index]).transform).extents * 4.0f / aeViewPort.GetScreenHeight();
    }

    public int GetTableItemCount(aeUITableViewComponent table_view)
    {
        return m_stone_list.Length;
    }

    private GameObject GetUIPrefab(AppStoneTable stone)
    {
        // このユーザーが今までボーナス付きで購入した回数 < 最大の購入回数である場合に出す。
        if (GetAvailableCount(stone) > 0)
        {
            return m_ui_bonus_prefab;
        }
        return m_ui_prefab;
    }

    
    private void SetList(System.Action action)
    {
        // Each reply replaces the list, passes it to AppStorePurchase, rebuilds the table through
        // this object's interface methods, and then runs action if one was given.
        AppStoneList.Request(
            delegate ()
            {
                // 取得したリストを取得
                aeDebug.Log(AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone) + "リスト取得に成功しました");
                m_stone_list = AppStoneList.GetStoneList();
                AppStorePurchase.Initialize(m_stone_list);
                AppStorePurchase.SetItemList(m_stone_list);
                m_table_view.Initialize(this);
                if (action != null)
                {
                    action();
                }
            }
        );
    }

    public void Show()
    {
        // The close button stays disabled until the list reply arrives, so the window cannot be
        // closed while it is loading.
        m_button.SetButtonEnabled(false);
        m_num.SetNumber(AppUser.GetUser().GetAllStone());
        m_table_view.Reset();
        // After the open animation ends, the Main child's scale is set to one, and only then is
        // the list requested.
        m_window_animation.SetActiveAnimation(true,
        (anim) =>
        {
            (aeGameObject.GetObjectChild(anim.gameObject, "Main")).transform.localScale = Vector3.one;
            SetList(
            () =>
            {
                m_button.SetButtonEnabled(true);
            });
        });
    }
    
    public void Hidden()
    {
        // The button is disabled during the close animation, then re-enabled and returned to its
        // first status so the next Show starts from that state.
        m_button.SetButtonEnabled(false);
        m_window_animation.SetActiveAnimation(false,
            (anim) =>
            {
                m_button.SetButtonEnabled(true);
                AppButtonHelper.SetButtonFirstStatus(m_button.gameObject);
            }
        );
    }
}
