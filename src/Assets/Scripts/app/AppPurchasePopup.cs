/*
 * Builds and drives the store popup on its own under-popup UI layer. Create registers a layer
 * handle, puts a copy of the popup prefab into that layer's panel, hides it, and connects the
 * AppPurchasePopupComponent's open, close and disable hooks back to this object. Because of that
 * wiring, opening, closing and disabling the popup also call SetOtherUICameraActive for the
 * handle. Show and Hidden need Create to have run first, and Dispose deletes the created object.
 */
using UnityEngine;

/**
 * AppOpenPurchasePopup の責任と義務
 * @~japanese
 * @class AppOpenPurchasePopup
 * @brief UnderPopupLayerに所属する無課金ポップアップを実際に作成、表示する
 */
public class AppOpenPurchasePopup : aeBase
{
    // ２Dポップアップが一番深い位置に作られる優先度
    protected const int DEFAULT_PAUSE_LEVEL = 15000;
    
    private const string UI_PATH = "2D/UI/Prefab/UIP_PurchasePopup";
    
    private GameObject m_game_object;
    // ハンドルＩＤ
    private long m_handle_id;
    private AppPurchasePopupComponent.Callback m_on_disable;
    private AppPurchasePopupComponent m_purchase;

    private AppPurchasePopupComponent.Callback m_on_close;

    public AppOpenPurchasePopup()
    {

    }

    public void Create(AppPurchasePopupComponent.Callback on_buy_sucess, AppPurchasePopupComponent.Callback on_buy_failed, AppPurchasePopupComponent.Callback on_disable)
    {
        // ハンドルID取得
        m_handle_id = aeLayerManager.Regist("__aeUIRootUnderPopup", "__aeCamera2DUnderPopup", "__aeUIPanelUnderPopup");
        // カメラの深度を設定
        aeLayerManager.SetCameraDepth(m_handle_id, 84f);
        // ルートの位置を設定
        aeLayerManager.SetRootPosition(m_handle_id, AppLayerSetting.UNDER_POP_UP_ROOT_POSITION);
        // ポップアップUIを取得
        var prefab = aeResource.Load<GameObject>(UI_PATH);
        // UIオブジェクトを作成
        var ui_object = aeUIManager.GetInstance().CreateUIObject<aeUIObject>(prefab, DEFAULT_PAUSE_LEVEL);
        // ゲームオブジェクトを取得
        m_game_object = ui_object.GetGameObject();
        // ゲームオブジェクトをパネルに設定
        aeLayerManager.SetGameObjectToPanel(m_handle_id, m_game_object);
        // The transform is reset after the object is placed in the panel, so it sits at the
        // panel's origin at unit scale.
        m_game_object.transform.localScale = Vector3.one;
        m_game_object.transform.localPosition = Vector3.zero;
        // アイテム取得ポップアップコンポーネントを取得
        m_purchase = aeGameObject.GetComponent<AppPurchasePopupComponent>(m_game_object);
        // アイテム取得ポップアップを無効にするのと実行メソッドの登録
        m_purchase.SetDisable(OnDisable);
        m_purchase.SetOpenPopup(OnOpen);
        m_purchase.SetClosePopup(OnClose);
        m_purchase.SetBuySuccessCallback(on_buy_sucess);
        
        // The popup stays hidden until Show, and m_on_disable is stored only after this
        // deactivation.
        m_game_object.SetActive(false);

        m_on_disable = on_disable;
    }
    
    public long GetHandleID()
    {
        return m_handle_id;
    }
    
    public GameObject GetGameObject()
    {
        return m_game_object;
    }
    
    public void Show()
    {
        m_purchase.Show();
        // Show passes false here, while OnDisable and OnOpen pass true for the same handle.
        // Opening the store therefore switches the other UI cameras one way, and a purchase
        // attempt or a deactivation switches them back.
        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
    }
    
    public void Hidden()
    {
        m_purchase.Hidden();
    }
    
    /**
     * アイテム取得ポップアップの表示領域外を押したら呼ばれる
     */
    private void OnDisable()
    {
        aeLayerManager.SetOtherUICameraActive(m_handle_id, true);
        if (m_on_disable != null)
        {
            m_on_disable();
        }
    }

    private void OnOpen()
    {
        aeLayerManager.SetOtherUICameraActive(m_handle_id, true);
    }

    private void OnClose()
    {
        // Closing passes false again before it notifies the caller that was set through
        // SetCloseCallback.
        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
        if (m_on_close != null)
        {
            m_on_close();
        }
    }

    public void SetCloseCallback(AppPurchasePopupComponent.Callback callback)
    {
        m_on_close = callback;
    }

    /**
     * メモリを解放
     */
    public override void Dispose()
    {
        base.Dispose();
        if (m_game_object != null)
        {
            aeGameObject.Delete(m_game_object);
        }
        m_purchase = null;
    }
}
