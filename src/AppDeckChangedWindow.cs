/*
 * Shows a confirmation popup that presents an old card and a new card side by side, built on the
 * shared popup base class. Create loads the window prefab into a static GameObject on first use
 * and reuses it afterwards. It then wires two buttons to the base class's delegate array, clones
 * the supplied card prefab into each card slot and fills both copies with appearance and texture
 * data. The window starts hidden and is shown by Create only when asked. IsActive reads the same
 * static object, so its answer covers any instance.
 */
using UnityEngine;

public class AppDeckChangedWindow : AppPopUpWindow
{
    private const string WINDOW_PREFAB_PATH = "2D/UI/Prefab/UIP_DeckChangeWindow";

    /// <summary>
    /// Keys for looking up child objects in the window's item table; the names are passed through
    /// ToString, so they must match the table keys exactly.
    /// </summary>
    protected enum eDeckChangeObjectID
    {
        OldCard,
        NewCard,
        OkButton,
        CancelButton,
    }

    private AppUserCard m_old_master_card;
    private AppUserCard m_new_master_card;
    /// <summary>
    /// Card prefab that Create clones once for each of the two slots.
    /// </summary>
    private GameObject m_prefab;


    /// <summary>
    /// デッキ変更ウィンドウのオブジェクト
    /// </summary>
    private static GameObject m_game_object;

    /// <summary>
    /// このクラスを使っている人のIDです。
    /// </summary>
    private long m_handle_id;

    /// <summary>
    /// Only stores its arguments; nothing is loaded or built until Create.
    /// </summary>
    public AppDeckChangedWindow(AppUserCard old_master_card, AppUserCard new_master_card, GameObject prefab)
        : base()
    {
        m_old_master_card = old_master_card;
        m_new_master_card = new_master_card;
        m_prefab = prefab;
    }

    /// <summary>
    /// このウィンドウを出しているかを調べる。
    /// </summary>
    public static bool IsActive()
    {
        // Static, so this answers for whichever instance created the shared object, and it is
        // false before the first Create.
        return m_game_object != null && m_game_object.activeSelf;
    }

    public override void Create(bool auto_show)
    {
        // The handle ties the camera switch and the layer change below to this window.
        m_handle_id = GetHandleID();

        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);

        // The prefab is loaded only while the static object is null; later instances reuse that
        // object and skip the load, the layer change and the transform setup.
        if (m_game_object == null)
        {
            // オブジェクトﾛｰﾄﾞ
            // UIの事はaeUIManager関数から使用可能。
            this.m_ui_object = aeUIManager.GetInstance().CreateUIObject<aeUIObject>(aeResource.Load<GameObject>(WINDOW_PREFAB_PATH), DEFAULT_PAUSE_LEVEL);
            
            // 実際のゲームオブジェクトを求める
            m_game_object = m_ui_object.GetGameObject();

            // UIカメラからゲームオブジェクトを見ることができるようにレイヤーを変更する。
            // (カメラを使い分けてる場合じゃないと変更する必要ないと思われ…。)
            aeLayerManager.SetGameObjectToPanel(m_handle_id, m_game_object);

            // ｵﾌﾞｼﾞｪｸﾄの座標とかを決める
            m_game_object.transform.localScale = Vector3.one;
            m_game_object.transform.localPosition = Vector3.zero;
        }
     
        // アニメーションコンポーネント
        m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(m_game_object);


        // テーブルコンポーネント
        AppItemTableComponent item_table_component = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);

        // ボタンのGameObjectを取る。
        m_buttons = new aeUIButtonComponent[] {
            aeGameObject.GetComponent<aeUIButtonComponent>(item_table_component.GetObjectFromKey(eDeckChangeObjectID.CancelButton.ToString())),
            aeGameObject.GetComponent<aeUIButtonComponent>(item_table_component.GetObjectFromKey(eDeckChangeObjectID.OkButton.ToString()))
        };

        // ボタンにイベントを入れる
        for (int i = 0; i < m_buttons.Length; ++i)
        {
            // The button ID is the index into m_on_button_down, so index 0 is Cancel and index 1
            // is OK; the delegates passed in must follow that order.
            m_buttons[i].SetID(i);

            // ボタンのイベント登録
            m_buttons[i].RegistrButtonActionEvent((aeUIButtonComponent btn) =>
                {
                    // A missing delegate array or a null entry makes the press do nothing.
                    if (m_on_button_down != null && m_on_button_down[btn.GetID()] != null)
                    {
                        m_on_button_down[btn.GetID()](this, btn);
                    }
                });
        }

        GameObject old_card_child = item_table_component.GetObjectFromKey(eDeckChangeObjectID.OldCard.ToString());
        GameObject new_card_child = item_table_component.GetObjectFromKey(eDeckChangeObjectID.NewCard.ToString());

        // Each slot gets its own copy of the card prefab, parented under the slot and then reset
        // to zero position and unit scale.
        GameObject old_card = aeGameObject.Copy<GameObject>(m_prefab);

        aeGameObject.AddChild(old_card_child, old_card);

        GameObject new_card = aeGameObject.Copy<GameObject>(m_prefab);

        aeGameObject.AddChild(new_card_child, new_card);

        new_card.transform.localPosition = old_card.transform.localPosition = Vector3.zero;
        new_card.transform.localScale = old_card.transform.localScale = Vector3.one;

        // Both cards use the Set status, so they share one look and differ only in their card
        // data.
        SettingOldCard(old_card);

        SettingNewCard(new_card);

        AppItemTableComponent o_item_table_component = aeGameObject.GetComponent<AppItemTableComponent>(old_card);
        AppItemTableComponent n_item_table_component = aeGameObject.GetComponent<AppItemTableComponent>(new_card);

        UITexture image;

        image = aeGameObject.GetComponent<UITexture>(o_item_table_component.GetObjectFromKey(AppDeckHelper.eCardListStatus.SkillThumbnail.ToString()));
        // Textures are chosen from each card's resource ID at list size and drawn into the skill
        // thumbnail of each copy.
        AppCardMaterialManager.GetInstance().SetCardTexture(image, m_old_master_card.GetResourceID(), AppCardAssetManager.eCardSize.List);

        image = aeGameObject.GetComponent<UITexture>(n_item_table_component.GetObjectFromKey(AppDeckHelper.eCardListStatus.SkillThumbnail.ToString()));
        AppCardMaterialManager.GetInstance().SetCardTexture(image, m_new_master_card.GetResourceID(), AppCardAssetManager.eCardSize.List);

        // The tween and main-object fields belong to the base class and are filled in here.
        m_tweenalpha = aeGameObject.AddComponent<AppTweenAlpha>(m_game_object);
        // メインオブジェクト検索
        m_main_object = aeGameObject.GetObjectChild(m_game_object, MAIN_OBJECT_NAME);

        // とりあえず消す。
        m_game_object.SetActive(false);

        // The window is kept inactive and marked as created; Show is called only when auto_show is
        // true.
        m_flag.On((int)eFlag.Created);

        if (auto_show)
        {
            // オープンする
            this.Show();
        }
    }



    private void SettingOldCard(GameObject game_object)
    {
        AppDeckHelper.AppearanceSetting(m_old_master_card, game_object, AppDeckHelper.eCardListStatus.Set);
    }

    private void SettingNewCard(GameObject game_object)
    {
        AppDeckHelper.AppearanceSetting(m_new_master_card, game_object, AppDeckHelper.eCardListStatus.Set);
    }


    /// <summary>
    /// ウィンドウの後処理
    /// </summary>
    public override void Dispose()
    {
        // Only the card and prefab references are cleared here; the static m_game_object is not
        // touched.
        m_old_master_card = null;
        m_new_master_card = null;
        m_prefab = null;

        base.Dispose();
    }
}
