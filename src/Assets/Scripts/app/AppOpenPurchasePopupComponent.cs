/*
 * Gives a button a store popup. Awake creates an AppOpenPurchasePopup and, if a button component
 * is attached, makes each press call ShowPopup. ShowPopup builds the popup's UI on first use and
 * shows it every time. Callbacks are passed on to the popup, and OnDestroy disposes it.
 */
using UnityEngine;

/**
 * AppOpenPurchasePopupComponent の責任と義務
 * @~japanese
 * @class AppOpenPurchasePopupComponent
 * @brief ボタンを押したら　AppOpenPurchasePopup　を作成する。
 */
public class AppOpenPurchasePopupComponent : aeMonoBehaviourBase
{
    private AppOpenPurchasePopup m_popup;

    private void Awake()
    {
        m_popup = new AppOpenPurchasePopup();
        
        aeUIButtonComponent button_component = GetComponent<aeUIButtonComponent>();
        if (button_component)
        {
            button_component.RegistrButtonActionEvent(
                delegate(aeUIButtonComponent button_action)
                {
                    ShowPopup();
                }
            );
        }
    }
    
    private void SetUIEnable()
    {
        aeLayerManager.SetOtherUICameraActive(m_popup.GetHandleID(), false);
    }
    
    private void SetUIDisable()
    {
        aeLayerManager.SetOtherUICameraActive(m_popup.GetHandleID(), true);
    }

    public void ShowPopup()
    {
        // The UI is built once and only on demand; later calls just show it again, so
        // SetBuySuccessCallback works only after the first ShowPopup.
        if (m_popup.GetGameObject() == null)
        {
            m_popup.Create(null, null, null);
        }

        m_popup.Show();
    }

    public void SetBuySuccessCallback(AppPurchasePopupComponent.Callback callback)
    {
        m_popup.GetGameObject().GetComponent<AppPurchasePopupComponent>().SetBuySuccessCallback(callback);
    }

    public void SetCloseCallback(AppPurchasePopupComponent.Callback callback)
    {
        m_popup.SetCloseCallback(callback);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_popup.Dispose();
        m_popup = null;
    }
}
