/*
 * Builds and feeds the card list for the deck editing screen. It holds the card data, starts
 * material loading for the cards' distinct resource IDs, and keeps a pool of list-item objects
 * copied from one prefab. The first load step creates the pool and initializes the attached
 * AppCardListViewComponent. The view then calls GetTableItemObject for each slot it shows and
 * OnInstanceReleased for each slot it drops, so objects move between the pool and the per-index
 * arrays. Items whose material is not ready show a loading image and wait in a dictionary until
 * OnMaterialTextureAppry fills them in. SetTableView must be called before loading, and an order
 * set by OnSorted takes effect only on the next Execution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deck編成画面のリストを生成.
/// </summary>
public class AppCardListCreator : aeObjectTask
{
    #region Define
    /// <summary>
    /// プレハブパス.
    /// </summary>
    protected const string DECK_LIST_PREFAB_PATH = "2D/UI/Prefab/UIP_List_Card";

    /// <summary>
    /// 起動時に生成するオブジェクト数の最大.
    /// </summary>
    private const int CREATE_ON_START_COUNT_MAX = 51;

    /// <summary>
    /// 画面上に表示されるオブジェクト数.
    /// </summary>
    private const int OBJECT_COUNT_ON_SCREEN = 15;
    #endregion

    #region Variables
    /// <summary>
    /// プレハブ.
    /// </summary>
    protected GameObject m_prefab;

    /// <summary>
    /// カード情報.
    /// </summary>
    protected List<AppCardDataInterface> m_cards;

    /// <summary>
    /// ボタン.
    /// </summary>
    protected aeUIButtonComponent[] m_buttons;

    /// <summary>
    /// カードテクスチャ.
    /// </summary>
    protected AppUITextureComponent[] m_ui_textures;

    /// <summary>
    /// 表に表示するカードの数.
    /// </summary>
    protected int m_contents_count;

    /// <summary>
    /// デッキデータ.
    /// </summary>
    protected int[] m_deck;

    /// <summary>
    /// TableView参照.
    /// </summary>
    protected AppCardListViewComponent m_table_view;

    /// <summary>
    /// 詳細ウィンドウ表示の際の呼び出し元ファンクションのセット.
    /// </summary>
    protected AppCardDetailsComponent.eTrigger m_trigger;

    /// <summary>
    /// 生成したオブジェクトキャッシュ.
    /// </summary>
    protected GameObject[] m_cached_objects;

    /// <summary> カードが押された時のデリゲート. </summary>
    protected aeUIButtonComponent.OnButtonAction m_card_taped;
    #endregion

    #region Local Variables
    /// <summary>
    /// 生成したオブジェクトリスト.
    /// </summary>
    private List<GameObject> m_created_objects;

    /// <summary>
    /// 詳細ウィンドウコンポーネントのタイプ.
    /// </summary>
    protected Type m_details_component_type = typeof(AppCardDetailsComponent);

    /// <summary>
    /// NGUI用Transform情報キャッシュ.
    /// </summary>
    private Transform m_table_view_trans;
    #endregion

    /// <summary>
    /// テクスチャを張るために待機しているオブジェクトのリスト.
    /// </summary>
    protected Dictionary<AppUITextureComponent, int> m_texture_appry_wait_list;

    /// <summary>
    /// 各種フラグ.
    /// </summary>
    protected aeFlag m_flag;

    /// <summary>
    /// 生成オブジェクトの更新呼び出し.
    /// </summary>
    protected Action m_update_message;

    /// <summary>
    /// フラグ.
    /// </summary>
    protected enum eFlag
    {
        /// <summary>
        /// Set after the item pool is built in the first LoadExecution call, so later calls only
        /// poll texture loading.
        /// </summary>
        FirstCreated = 0, // 初回生成.
        /// <summary>
        /// Turned on when loading completes and never turned off in this class; its state is passed
        /// as the last argument to SetCardTextureImmidate in GetTableItemObject.
        /// </summary>
        RequestSort, // ソート要求.
        /// <summary>
        /// Set in Execution when a rebuild happens and consumed in the same call, where it triggers
        /// a small MoveRelative on the view.
        /// </summary>
        PanelRefresh, // パネルのリフレッシュ要求.
        /// <summary>
        /// Set by OnSorted so the view is rebuilt from the new card order on the next Execution
        /// rather than inside the sort callback.
        /// </summary>
        ViewInitialize, // 再生成.
    }

    #region Methods
    /// <summary> デフォルトコンストラクタ. </summary>
    public AppCardListCreator()
        : this(AppUserCardManager.GetInstance().GetCardList().ConvertAll<AppCardDataInterface>(input => input))
    {
    }

    /// <summary>
    /// リストからコンストラクタ.
    /// </summary>
    /// <param name="list"> カードリスト. </param>
    public AppCardListCreator(List<AppCardDataInterface> list)
    {
        // The per-index arrays below are sized once from the initial count; OnSorted replaces
        // m_cards but does not resize them or change m_contents_count.
        m_cards = list;
        m_cached_objects = new GameObject[m_cards.Count];
        m_contents_count = m_cards.Count;
        m_buttons = new aeUIButtonComponent[m_cards.Count];
        m_ui_textures = new AppUITextureComponent[m_cards.Count];
        m_prefab = aeResource.Load<GameObject>(DECK_LIST_PREFAB_PATH);
        aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
        m_texture_appry_wait_list = new Dictionary<AppUITextureComponent, int>();
        m_flag = new aeFlag();
        Initialize();
    }

    /// <summary>
    /// TableViewをセット.
    /// </summary>
    /// <param name="table_view"> TableView. </param>
    public void SetTableView(AppCardListViewComponent table_view)
    {
        // Must run before LoadExecution, which calls Initialize on this view, and before
        // Execution, which reads the cached transform on every call.
        m_table_view = table_view;
        m_table_view_trans = m_table_view.transform;
        UIPanel panel = aeGameObject.GetComponent<UIPanel>(table_view.gameObject);
        panel.alwaysOnScreen = true;
    }

    /// <summary>
    /// ロード 初期化処理.
    /// </summary>
    public override void LoadInitializeProcess()
    {
        base.LoadInitializeProcess();
        // Requests list-size materials for each distinct resource ID; items shown before their
        // material is ready go through the wait list and OnMaterialTextureAppry, which is
        // registered next.
        AppCardMaterialManager.GetInstance().StartLoadListAndCreateMaterial(CreateLoadList(), AppCardAssetManager.eCardSize.List);
        AppCardMaterialManager.GetInstance().SetOnMaterialTextureAppryDelegate(OnMaterialTextureAppry);
    }

    /// <summary>
    /// ロードリストの作成.
    /// </summary>
    /// <returns></returns>
    protected virtual int[] CreateLoadList()
    {
        // Keeps resource IDs in first-seen order without duplicates, so each material is requested
        // once: cards with IDs 5, 5, 7 give {5, 7}, and an empty card list gives an empty array.
        List<int> list = new List<int>();
        for (int i = 0; i < m_cards.Count; i++)
        {
            int id = m_cards[i].GetResourceID();

            if (!list.Contains(id))
            {
                list.Add(id);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// ロード実行処理 派生先ではできるだけLoadInitializeProcess()を呼ばないこと.
    /// </summary>
    public override void LoadExecution()
    {
        base.LoadExecution();
        // The first call only builds the item pool and initializes the view, then returns; loading
        // is reported complete on a later call.
        if (!m_flag.IsOn((int)eFlag.FirstCreated))
        {
            // This first copy acts as the template: it gets its tap handler and the details
            // component, and is deactivated, before further copies are made from it.
            GameObject created_object = aeGameObject.Copy<GameObject>(m_prefab);
            AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>(created_object);
            aeUIButtonComponent button_component = aeGameObject.GetComponent<aeUIButtonComponent>(table.GetObjectFromKey(AppWeaponObject.eControlObjectID.Button.ToString()));
            button_component.RegistrButtonActionEvent(OnCardTaped);
            // The copies below are made from this object after the component is added;
            // AddDetailsWindow later fetches the component by m_details_component_type from
            // whichever pooled object is in use.
            button_component.gameObject.AddComponent(m_details_component_type);
            created_object.SetActive(false);

            // Pool size is the card count clamped to 1..CREATE_ON_START_COUNT_MAX: 0 cards give 1
            // object, 30 cards give 30, and 100 cards give 51.
            GameObject[] created_objects = new GameObject[Math.Max(1, m_cards.Count <= CREATE_ON_START_COUNT_MAX ? m_cards.Count : CREATE_ON_START_COUNT_MAX)];
            created_objects[0] = created_object;
            created_objects[0].name = 0.ToString();

            // Each copy gets its own tap handler registration, and its name is its pool index as a
            // string.
            for (int i = 1; i < created_objects.Length; i++)
            {
                created_objects[i] = aeGameObject.Copy<GameObject>(created_object);
                table = aeGameObject.GetComponent<AppItemTableComponent>(created_objects[i]);
                button_component = aeGameObject.GetComponent<aeUIButtonComponent>(table.GetObjectFromKey(AppWeaponObject.eControlObjectID.Button.ToString()));
                button_component.RegistrButtonActionEvent(OnCardTaped);
                created_objects[i].name = i.ToString();
            }

            // The pool is a list that GetDisableObject takes from the front of; OnInstanceReleased
            // and OnSorted add objects back to it.
            m_created_objects = new List<GameObject>(created_objects);
            // The view calls GetTableItemCount and GetTableItemObject during Initialize, so the
            // pool must exist before this call.
            m_table_view.Initialize(this);

            m_flag.On((int)eFlag.FirstCreated);
            return;
        }

        // On later calls, loading completes once none of the first on-screen textures still shows
        // the loading image; until then nothing changes and the check repeats on the next call.
        if (IsFirstLineUpEnded())
        {
            m_flag.On((int)eFlag.RequestSort);
            LoadCompleted();
        }
    }

    /// <summary>
    /// 最初に表示されるオブジェクトの生成が終わったかどうか.
    /// </summary>
    private bool IsFirstLineUpEnded()
    {
        // Only the first min(count, OBJECT_COUNT_ON_SCREEN) slots are checked, so 10 cards check
        // 10 slots and 40 cards check 15. A null slot has no item yet and does not block
        // completion.
        int end = m_ui_textures.Length < OBJECT_COUNT_ON_SCREEN ? m_ui_textures.Length : OBJECT_COUNT_ON_SCREEN;

        for (int i = 0; i < end; i++)
        {
            if (m_ui_textures[i] != null && m_ui_textures[i].IsLoadingTexture())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 実行 dynamicに作成する場合はオブジェクト生成
    /// 否定の場合はload内で済ました方が良い.
    /// </summary>
    public override void Execution()
    {
        base.Execution();
        // hasChanged is cleared after each read, so it reports whether the view transform moved
        // since the previous Execution. Material loading is paused while the view moves and
        // resumed on the first call that sees no movement.
        if (m_table_view_trans.hasChanged)
        {
            m_table_view_trans.hasChanged = false;
            if (!AppCardMaterialManager.GetInstance().IsPause())
            {
                AppCardMaterialManager.GetInstance().Pause();
            }
        }
        else
        {
            if (AppCardMaterialManager.GetInstance().IsPause())
            {
                AppCardMaterialManager.GetInstance().Resume();
            }
        }

        // This is the deferred rebuild from OnSorted. Reset discards the old scroll object, and
        // Initialize lays out the cards again using objects from the pool that OnSorted refilled.
        if (m_flag.IsOn((int)eFlag.ViewInitialize))
        {
            m_flag.Off((int)eFlag.ViewInitialize);
            m_flag.On((int)eFlag.PanelRefresh);
            m_table_view.Reset();
            m_table_view.Initialize(this);
            m_table_view.panel.Refresh();
        }

        if (m_flag.IsOn((int)eFlag.PanelRefresh))
        {
            m_flag.Off((int)eFlag.PanelRefresh);
            // The 3-unit move goes through the view's MoveRelative override, which records the
            // move and updates its view bounds.
            m_table_view.MoveRelative(new Vector3(0.0f, 3.0f, 0.0f));
        }
    }

    /// <summary>
    /// アイテムオブジェクトが必要になった際にTableViewから呼ばれる.
    /// </summary>
    /// <param name="index"> index. </param>
    /// <param name="table_view"> Listのテーブル. </param>
    /// <returns></returns>
    public virtual GameObject GetTableItemObject(int index, AppCardListViewComponent table_view)
    {
        // Takes the next pooled object, so the pool must not be empty here; OnInstanceReleased
        // returns objects to it when the view drops slots.
        m_cached_objects[index] = GetDisableObject();
        m_cached_objects[index].SetActive(true);

        // 構成オブジェクト取得.
        AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>(m_cached_objects[index]);

        // テクスチャオブジェクトを取得.
        m_ui_textures[index] = aeGameObject.GetComponent<AppUITextureComponent>(table.GetObjectFromKey(AppDeckHelper.eCardListStatus.SkillThumbnail.ToString()));

        // マテリアルが生成されているかどうか調べて、なかったらLoad用のテクスチャを張り待機リストに登録しておく.
        // マテリアルがロード済みなら、その場でテクスチャを貼る.
        bool is_material_appry = AppCardMaterialManager.GetInstance().SetCardTextureImmidate(m_ui_textures[index], m_cards[index].GetResourceID(), AppCardAssetManager.eCardSize.List, m_flag.IsOn((int)eFlag.RequestSort));

        // When the material is not ready, the texture shows a loading image chosen by attack type
        // and is queued with its resource ID for OnMaterialTextureAppry.
        if (!is_material_appry)
        {
            m_ui_textures[index].SetLoadingTexture(m_cards[index].GetAttackType());

            if (!m_texture_appry_wait_list.ContainsKey(m_ui_textures[index]))
            {
                m_texture_appry_wait_list.Add(m_ui_textures[index], m_cards[index].GetResourceID());
            }
            else
            {
                // 入れ替わっている場合があるので上書き.
                m_texture_appry_wait_list[m_ui_textures[index]] = m_cards[index].GetResourceID();
            }
        }

        // The button ID is the list index. AddDetailsWindow uses the same index as the details
        // window ID, and OnDetailsWindowOK passes it back to SetAppearance.
        m_buttons[index] = aeGameObject.GetComponent<aeUIButtonComponent>(table.GetObjectFromKey(AppWeaponObject.eControlObjectID.Button.ToString()));
        m_buttons[index].SetID(index);
        // Order matters here: m_buttons[index] and m_cached_objects[index] must be set before
        // AddDetailsWindow and SetAppearance read them.
        AddDetailsWindow(index);
        SetAppearance(index);
        return m_cached_objects[index];
    }

    /// <summary>
    /// マテリアル読み込み完了時のコールバック.
    /// </summary>
    public void OnMaterialTextureAppry(AppCardMaterial material)
    {
        // Matched entries are collected first and removed after the loop, because removing from a
        // Dictionary while enumerating its keys throws.
        List<AppUITextureComponent> removes = new List<AppUITextureComponent>();

        foreach (AppUITextureComponent texture in m_texture_appry_wait_list.Keys)
        {
            if (material.HasMaterial(m_texture_appry_wait_list[texture]))
            {
                // A texture that no longer shows the loading image is only dropped from the list,
                // not overwritten.
                if (texture.IsLoadingTexture())
                {
                    material.SetCardTexture(texture, m_texture_appry_wait_list[texture]);
                }

                removes.Add(texture);
            }
        }

        for (int i = 0; i < removes.Count; i++)
        {
            m_texture_appry_wait_list.Remove(removes[i]);
        }

        removes.Clear();
    }

    /// <summary>
    /// ボタンの取得.
    /// </summary>
    /// <param name="index"> index. </param>
    /// <returns></returns>
    public aeUIButtonComponent GetButton(int index)
    {
        return m_buttons[index];
    }
    #endregion

    #region Callback
    /// <summary>
    /// 生成したオブジェクトのストックから1つ取り出す.
    /// </summary>
    /// <returns>Instance</returns>
    protected GameObject GetDisableObject()
    {
        // Takes the front element; the list must be non-empty, since indexing an empty List throws
        // ArgumentOutOfRangeException.
        GameObject dat = m_created_objects[0];
        m_created_objects.RemoveAt(0);
        return dat;
    }

    /// <summary>
    /// カードが押された時の処理.
    /// </summary>
    protected virtual void OnCardTaped(aeUIButtonComponent button)
    {
        // The tap is forwarded only when a handler was set with SetOnCardTaped.
        if (m_card_taped != null)
        {
            m_card_taped(button);
        }
    }

    /// <summary>
    /// 詳細ウィンドウのOKボタンが押された時の処理.
    /// </summary>
    /// <param name="id"> ID. </param>
    protected virtual void OnDetailsWindowOK(int id)
    {
        // Reverses OnDetailsWindowShow, which hides the list, and re-applies the item's appearance
        // for that index.
        m_table_view.gameObject.SetActive(true);
        SetAppearance(id);
    }

    /// <summary>
    /// details_windowのComponent追加.
    /// </summary>
    /// <param name="index"> Index. </param>
    protected virtual void AddDetailsWindow(int index)
    {
        // The component is looked up by m_details_component_type, which a subclass can change. The
        // as cast yields null when the found component does not derive from
        // AppCardDetailsComponent.
        AppCardDetailsComponent component = m_buttons[index].gameObject.GetComponent(m_details_component_type) as AppCardDetailsComponent;
        component.SetID(index);
        component.SetCard(m_cards[index]);
        component.SetTrigger(m_trigger);
        component.SetOnShow(OnDetailsWindowShow);
        component.SetOnOkButton(OnDetailsWindowOK);
    }

    /// <summary>
    /// 詳細ウィンドウが表示された際の処理.
    /// </summary>
    /// <param name="id"> ID. </param>
    protected virtual void OnDetailsWindowShow(int id)
    {
        m_table_view.gameObject.SetActive(false);
    }

    /// <summary>
    /// 見た目の設定.
    /// </summary>
    /// <param name="index"> index. </param>
    protected virtual void SetAppearance(int index)
    {
        // The appearance depends on the card, its pooled object and the deck set by SetDeck, shown
        // in the Status display mode.
        AppDeckHelper.AppearanceSetting(m_cards[index], m_cached_objects[index], m_deck, AppDeckHelper.eCardListStatus.Status);
    }

    /// <summary>
    /// アイテムオブジェクトの個数を聞かれた際にTableViewから呼ばれる.
    /// </summary>
    /// <param name="table_view"> TableView参照. </param>
    /// <returns> アイテムオブジェクトの個数. </returns>
    public int GetTableItemCount(AppCardListViewComponent table_view)
    {
        // Returns the count fixed in the constructor, which the view also uses to size its slot
        // array.
        return m_contents_count;
    }

    /// <summary>
    /// ソートされたカードのデータをセット.
    /// </summary>
    /// <param name="cards"> カードデータ配列. </param>
    public virtual void OnSorted(AppCardDataInterface[] cards)
    {
        // Every active object is deactivated, moved back under the table view and returned to the
        // pool, and every per-index slot is cleared.
        m_cards = new List<AppCardDataInterface>(cards);

        for (int i = 0; i < m_cached_objects.Length; i++)
        {
            if (m_cached_objects[i] != null)
            {
                m_cached_objects[i].SetActive(false);
                m_cached_objects[i].transform.parent = m_table_view.transform;
                m_created_objects.Add(m_cached_objects[i]);
            }

            m_cached_objects[i] = null;
            m_buttons[i] = null;
            m_ui_textures[i] = null;
        }

        // Execution picks this up and rebuilds the view; until then the view still holds its old
        // slot data.
        m_flag.On((int)eFlag.ViewInitialize);
    }
    #endregion

    /// <summary>
    /// 見た目買えないだけで履歴を変えたい場合.
    /// </summary>
    public void SetUpdateMessage(Action update_message)
    {
        m_update_message = update_message;
    }

    /// <summary>
    /// インスタンスが開放された時.
    /// </summary>
    /// <param name="index"> index. </param>
    public virtual void OnInstanceReleased(int index)
    {
        // The object is reparented under the table view so it leaves the scroll object; when the
        // call comes from the view's Complete, ReleaseInstance has already deactivated it.
        if (m_cached_objects[index] != null)
        {
            m_created_objects.Add(m_cached_objects[index]);
            m_cached_objects[index].transform.parent = m_table_view.transform;
        }

        // All three per-index references are cleared even when no object was cached, so a later
        // GetTableItemObject fills them fresh.
        m_cached_objects[index] = null;
        m_buttons[index] = null;
        m_ui_textures[index] = null;
    }

    /// <summary>
    /// テクスチャ張りのための情報を格納するデータクラス.
    /// </summary>
    public class AppryImageData
    {
        public AppCardMaterial MATERIAL; // マテリアル.
        public int ID; // リソースID.
        public UITexture UI_TEXTURE; // テクスチャをはり待ちのオブジェクト.
    }

    /// <summary> デッキデータのセット. </summary>
    public void SetDeck(int[] deck)
    {
        m_deck = deck;
    }

    /// <summary> Deck編成画面offからonの値をセット. </summary>
    public void SetTrigger(AppCardDetailsComponent.eTrigger trigger)
    {
        m_trigger = trigger;
    }

    /// <summary> カードが押されたときのデリゲートのセット. </summary>
    public void SetOnCardTaped(aeUIButtonComponent.OnButtonAction card_taped)
    {
        m_card_taped = card_taped;
    }

    /// <summary> クリーンナップ. </summary>
    public override void Release()
    {
        // Tap handlers are removed only from buttons still held; buttons the view already released
        // were set to null and are skipped.
        base.Release();
        m_prefab = null;
        m_cards = null;

        if (m_buttons != null)
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                if (m_buttons[i] != null)
                {
                    m_buttons[i].DeleteButtonActionEvent(OnCardTaped);
                }
            }

            m_buttons = null;
        }

        m_ui_textures = null;
        m_deck = null;
        m_table_view = null;
        // Clearing the delegate stops the material manager from calling OnMaterialTextureAppry on
        // this released object.
        AppCardMaterialManager.GetInstance().SetOnMaterialTextureAppryDelegate(null);
        AppCardMaterialManager.GetInstance().ClearLoading();
    }
}
