/*
 * Builds the deck-edit screen on top of the deck list: it creates the card slot objects, wires a
 * change button on each slot, an apply button and a back button, and prepares a two-button
 * confirmation popup. Apply and the popup's Yes report through the delegate stored by
 * SetOnDeckChangeDelegate, passing false and true respectively. Back shows the popup when the deck
 * has changed and otherwise queues the back button's stored UI event. InitializeDeckEditScene must
 * run before the other methods, since they use the fields it fills, and Release drops those
 * references and disposes the popup.
 */
using UnityEngine;

public class AppUIDeckEditSceneHelper : AppCreateDeckList
{
    private const string DECK_APPRY_OBJECT_NAME = "DeckAppry";
    private const string CHANGE_BUTTON_NAME = "ChengeBtn";

    public delegate void OnDeckChangeDelegate(bool back_scene);

    private OnDeckChangeDelegate m_on_deck_change = null;

    private aeUIButtonComponent[] m_deck_change_buttons = null;
    private aeUIButtonComponent m_deck_change_decide_button = null;
    private aeUIImageButtonComponent m_deck_change_decide_button_image = null;
    private aeUIButtonComponent m_back_button = null;
    private aeUIEventData m_back_event = null;

    //確認ダイアログ
    private AppPopUpWindow m_confirmation_deck_change_popup = null;

    private string CONFIRMATION_DECK_CHANGE_TITLE = "デッキに変更があります。";
    private string CONFIRMATION_DECK_CHANGE_MAIN_TEXT = "変更を適応しますか？\n\nいいえを選択した場合、\nデッキは以前の状態に戻ります。";

    /// <summary>
    /// The base deck list is built from the deck that AppDeckEditHelper.GetDeck returns.
    /// </summary>
    public AppUIDeckEditSceneHelper()
        : base(AppDeckEditHelper.GetDeck())
    {
    }

    public void InitializeDeckEditScene()
    {
        // The slot objects returned here are the ones whose change buttons are wired in the next
        // call.
        GameObject[] deckpos_objects = CreateCardObjects();

        InitalizeDeckEditSceneConnection(deckpos_objects);

        GameObject deck_appry_object = FindUnderPanelObject(DECK_APPRY_OBJECT_NAME);
        m_deck_change_decide_button = deck_appry_object.GetComponentInChildren<aeUIButtonComponent>();
        m_deck_change_decide_button_image = aeGameObject.GetComponent<aeUIImageButtonComponent>(m_deck_change_decide_button.gameObject);

        m_deck_change_decide_button.RegistrButtonActionEvent(OnAppry);

        GameObject back_button_animation = aeGameObject.GetObject("BackButtonAnimation");
        m_back_button = aeGameObject.GetComponent<aeUIButtonComponent>(back_button_animation);
        m_back_button.RegistrButtonActionEvent(OnBack);

        // The event button is disabled and only its EVENT_DATA is kept, so the back event is
        // queued by BackButtonAction after OnBack has checked for unsaved changes.
        aeUIEventButtonComponent back_event_button = aeGameObject.GetComponent<aeUIEventButtonComponent>(back_button_animation);
        back_event_button.enabled = false;
        m_back_event = back_event_button.EVENT_DATA;

        CostSetting();
        // The apply button starts enabled only if AppDeckEditHelper already reports a changed
        // deck.
        SetDecideButtonActiveState();

        m_confirmation_deck_change_popup = new AppPopUpWindow();

        // The delegates, button types and colours are given in the same order, so the first button
        // is a blue No and the second a red Yes.
        m_confirmation_deck_change_popup.SetButtonDelegate( OnDeckChangeNo, OnDeckChangeYes );
        m_confirmation_deck_change_popup.SetButtonCount( 2 );
        m_confirmation_deck_change_popup.SetMainText( CONFIRMATION_DECK_CHANGE_MAIN_TEXT );
        m_confirmation_deck_change_popup.SetTitleText( CONFIRMATION_DECK_CHANGE_TITLE );
        m_confirmation_deck_change_popup.SetButtonType(AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes);
        m_confirmation_deck_change_popup.SetButtonCollor(AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red);
        m_confirmation_deck_change_popup.Create();
    }

    /// <summary>
    /// The delegate is called with true only after the hide finishes; if no delegate was set, Yes
    /// only hides the popup.
    /// </summary>
    public void OnDeckChangeYes(AppPopUpWindow window, aeUIButtonComponent button)
    {
        window.Hidden(
            delegate( AppPopUpWindow hidden_window )
            {
                if (m_on_deck_change !=null)
                {
                    m_on_deck_change(true);
                }
            }
        );
    }

    public void OnDeckChangeNo(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // The pressed No button stays disabled during the hide to block repeat presses, then the
        // scene is left through the back event without applying the changes.
        button.SetButtonEnabled( false );

        window.Hidden(
            delegate( AppPopUpWindow hidden_window )
            {
                button.SetButtonEnabled( true );
                BackButtonAction();
            }
        );
    }

    public void SetDecideButtonActiveState()
    {
        if (AppDeckEditHelper.IsDeckChanged() == true)
        {
            m_deck_change_decide_button.SetButtonEnabled(true);

            Transform deck_change_decide_transform = m_deck_change_decide_button.transform;

            // Every child sprite is set back to full alpha so the apply button loses the look
            // applied by SetDecideButtonDisable; each child is expected to carry a UISprite.
            for (int i = 0; i < deck_change_decide_transform.childCount; ++i)
            {
                UISprite sprite = aeGameObject.GetComponent<UISprite>(deck_change_decide_transform.GetChild(i).gameObject);
                sprite.alpha = 1.0f;
            }
        }
        else
        {
            SetDecideButtonDisable();
        }
    }

    private void OnAppry(aeUIButtonComponent button)
    {
        // The apply button stays disabled until SetDecideButtonActiveState or
        // SetSceneContentsActive(true) re-enables it.
        button.SetButtonEnabled(false);

        if (m_on_deck_change != null)
        {
            m_on_deck_change(false);
        }
    }

    private void OnBack(aeUIButtonComponent button)
    {
        button.SetButtonEnabled(false);

        if ( AppDeckEditHelper.IsDeckChanged() == true )
        {
            m_confirmation_deck_change_popup.Show();
        }
        else
        {
            BackButtonAction();
        }
    }

    public void SetOnDeckChangeDelegate(OnDeckChangeDelegate on_deck_change)
    {
        m_on_deck_change = on_deck_change;
    }

    private void InitalizeDeckEditSceneConnection(GameObject[] deckpos_objects)
    {
        m_deck_change_buttons = new aeUIButtonComponent[deckpos_objects.Length];

        for (int i = 0; i < deckpos_objects.Length; ++i)
        {
            // A per-iteration copy is captured because all closures would otherwise share i and,
            // with 3 slots, each would select index 3.
            int select = i;
            // The clickable button is the first child of the slot's "ChengeBtn" child object.
            m_deck_change_buttons[i] = aeGameObject.GetComponent<aeUIButtonComponent>(aeGameObject.GetObjectChild(deckpos_objects[i], CHANGE_BUTTON_NAME).transform.GetChild(0).gameObject);

            m_deck_change_buttons[i].RegistrButtonActionEvent(
                delegate(aeUIButtonComponent button)
                {
                    AppDeckEditHelper.SetSelectIndex(select);
                    // The selected index is stored before this screen's buttons and the footer are
                    // switched off.
                    SetSceneContentsActive(false);
                }
            );
        }
    }

    public override void SetSceneContentsActive(bool active)
    {
        base.SetSceneContentsActive(active);

        // Activating re-checks IsDeckChanged instead of simply enabling the apply button, while
        // deactivating always disables it.
        if (active == true)
        {
            SetDecideButtonActiveState();
        }
        else
        {
            SetDecideButtonDisable();
        }

        for (int i = 0; i < m_deck_change_buttons.Length; ++i)
        {
            m_deck_change_buttons[i].SetButtonEnabled(active);
        }

        m_back_button.SetButtonEnabled(active);

        AppFooterUI.GetInstance().SetButtonActive(active);
    }

    private void SetDecideButtonDisable()
    {
        m_deck_change_decide_button.SetButtonEnabled(false);
        // The disabled look uses the sprite name at index 4 of the image button's SPRITE_NAMES.
        AppButtonHelper.SetButtonDisableStatus(m_deck_change_decide_button.gameObject, m_deck_change_decide_button_image.SPRITE_NAMES[4]);
    }

    public void BackButtonAction()
    {
        aeUIEventManager.GetInstance().AddUiEvent(m_back_event);
    }

    public override void Release()
    {
        base.Release();

        m_on_deck_change = null;
        m_deck_change_buttons = null;
        m_deck_change_decide_button = null;
        m_deck_change_decide_button_image = null;
        m_back_button = null;
        m_back_event = null;

        // The popup is disposed and nulled, so a second Release skips it.
        if (m_confirmation_deck_change_popup != null)
        {
            m_confirmation_deck_change_popup.Dispose();
            m_confirmation_deck_change_popup = null;
        }
    }
}
