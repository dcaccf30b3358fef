/*
 * Extends AppCreateDeckList for the card top screen. It wires the buttons under MenuButton and
 * includes them and the footer in the scene's input lock.
 */
using UnityEngine;

public class AppUICardTopSceneHelper : AppCreateDeckList {
    
	private const string MENU_BUTTON_OBJECT			= "MenuButton";
    private aeUIButtonComponent[] m_menu_buttons = null;
   

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        
        GameObject menu_button_object = FindUnderPanelObject(MENU_BUTTON_OBJECT);
        m_menu_buttons = menu_button_object.GetComponentsInChildren<aeUIButtonComponent>();
        for (int i = 0; i < m_menu_buttons.Length; i++)
        {
            // Each menu button disables itself when pressed and stays off until
            // SetSceneContentsActive(true) enables it again.
            m_menu_buttons[i].RegistrButtonActionEvent((btn) =>
            {
                btn.SetButtonEnabled(false);
            });
        }
    }

    /// <summary>
    /// 操作状態設定
    /// </summary>
    public override void SetSceneContentsActive(bool active)
    {
        base.SetSceneContentsActive(active);
        
        // m_menu_buttons is null until Initialize has run, so the loop is skipped if the lock is
        // set earlier.
        if (m_menu_buttons != null)
        {
            for (int i = 0; i < m_menu_buttons.Length; i++)
            {
                m_menu_buttons[i].SetButtonEnabled(active);
            }
        }
        
        // The footer buttons follow the same active state as the menu buttons.
        AppFooterUI.GetInstance().SetButtonActive (active);
    }

}
