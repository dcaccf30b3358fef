/*
 * Sets up the stage preparation screen on top of the deck list base: it shows the stamina cost and
 * the gacha points the stage awards after area bonuses, and wires the start, back and deck edit
 * buttons. Button presses are forwarded to delegates that the owning scene supplies through
 * SetOnStartButtonDelegate and SetOnBackButtonDelegate. InitializeSetting must run before
 * SetSceneContentsActive, which needs all three button fields set.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AppStagePreparationHelper : AppCreateDeckList
{
    private const string START_BUTTON_NAME = "Start";

    private const string BACK_BUTTON_OBJECT_NAME = "UIP_BackButton";

    private const string EDIT_BUTTON_OBJECT_NAME = "DeckEdit";

    private const string GACHA_POINT_OBJECT_NAME = "GetGachaCoin";

    private const string GACHA_POINT_STRING = "[00AA00]$item_name$ [000000]$coin$[000000]$unit$ゲット";

    private int m_consume_stamina;

    private aeUIButtonComponent m_start_button;

    private AppStagePreparationScene.OnStartButtonDelegate m_on_start_button_first;

    private AppStagePreparationScene.OnStartButtonDelegate m_on_start_button_end;

    private AppStagePreparationScene.OnStartButtonDelegate m_on_back_button;

    private aeUIButtonComponent m_edit_button;

    private aeUIButtonComponent m_back_button;

    public override void InitializeSetting()
    {
        base.InitializeSetting();
        this.InitializeButtons();
        AppStageSelectHelper.GetInstance().SetADVID(AppStageSelectHelper.GetInstance().GetStartADVID());
        this.InitializeBackButton();
        this.InitializeEditButton();
        base.CreateCardObjects();
    }

    private T FindComponent<T>(GameObject start_button) where T : Component
    {
        // A null root returns null; otherwise the first object from GetAllObjects that carries T
        // wins.
        if (start_button != null)
        {
            GameObject[] array = aeGameObject.GetAllObjects(start_button).ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                T component = array[i].GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return null;
    }

    private void InitializeButtons()
    {
        GameObject gameObject = this.FindUnderPanelObject("Start");
        AppMasterStage activeData = AppStageSelectHelper.GetInstance().GetActiveData();
        if (activeData != null)
        {
            // Cost is the stage stamina times the bonus margin, truncated: 15 with a half-stamina
            // bonus gives 7. Without active data it stays at its default 0.
            this.m_consume_stamina = (int)((float)activeData.GetStamina() * AppAreaBonusHelper.GetRequementStaminaMargin(activeData.GetAreaId()));
        }
        APP2DIndicativeComponent aPP2DIndicativeComponent = this.FindComponent<APP2DIndicativeComponent>(gameObject);
        if (aPP2DIndicativeComponent != null)
        {
            aPP2DIndicativeComponent.SetNum(this.m_consume_stamina);
        }
        AppUIEventOtherAnimationButtonComponent appUIEventOtherAnimationButtonComponent = this.FindComponent<AppUIEventOtherAnimationButtonComponent>(gameObject);
        this.m_start_button = this.FindComponent<aeUIButtonComponent>(gameObject);
        if (this.m_start_button != null)
        {
            // The press only signals the first delegate; the second fires when the button
            // animation ends, via the handler below.
            this.m_start_button.RegistrButtonActionEvent(delegate(aeUIButtonComponent buttun)
            {
                if (this.m_on_start_button_first != null)
                {
                    this.m_on_start_button_first();
                }
            });
        }
        if (appUIEventOtherAnimationButtonComponent != null)
        {
            appUIEventOtherAnimationButtonComponent.SetSendEvent(false);
            appUIEventOtherAnimationButtonComponent.SetOnAnimationEnd(delegate(AppUIEventOtherAnimationButtonComponent btn)
            {
                if (this.m_on_start_button_end != null)
                {
                    this.m_on_start_button_end();
                }
            });
        }
        // Gacha point bonuses add up rather than multiply: base 100 with 50% and 20% bonuses gives
        // 1 + 0.5 + 0.2 = 1.7, so 170 after truncation.
        AppMasterAreaBonusInfo[] activeBonuses = AppAreaBonusHelper.GetActiveBonuses(activeData.GetAreaId(), AppMasterAreaBonusInfo.eAreaBonusType.GachaPointUp);
        float num = 1f;
        for (int i = 0; i < activeBonuses.Length; i++)
        {
            num += (float)activeBonuses[i].GetBonusRate() / 100f;
        }
        int num2 = (int)((float)activeData.GetGachaPoint() * num);
        UILabel component = aeGameObject.GetComponent<UILabel>(this.FindUnderPanelObject("GetGachaCoin"));
        // Fills the template's item name, comma-formatted amount and unit; the bracketed codes are
        // NGUI color tags kept in the label text.
        component.text = "[00AA00]$item_name$ [000000]$coin$[000000]$unit$ゲット".Replace("$item_name$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.GachaPoint)).Replace("$coin$", AppNumber.NumToCommaString(num2)).Replace("$unit$", AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.GachaPoint));
    }

    private void InitializeBackButton()
    {
        GameObject gameObject = this.FindUnderPanelObject("UIP_BackButton");
        // The button lives on the first child of the back button object.
        this.m_back_button = aeGameObject.GetComponent<aeUIButtonComponent>(gameObject.transform.GetChild(0).gameObject);
        this.m_back_button.RegistrButtonActionEvent(delegate (aeUIButtonComponent btn)
        {
            // Disabling itself before calling back blocks repeat presses; it stays disabled until
            // SetSceneContentsActive(true) runs.
            btn.SetButtonEnabled(false);
            if (this.m_on_back_button != null)
            {
                this.m_on_back_button();
            }
        });
    }

    private void InitializeEditButton()
    {
        GameObject gameObject = this.FindUnderPanelObject("DeckEdit");
        this.m_edit_button = gameObject.GetComponentInChildren<aeUIButtonComponent>();
        this.m_edit_button.RegistrButtonActionEvent(delegate (aeUIButtonComponent btn)
        {
            // Opening deck edit disables the preparation buttons and the footer through
            // SetSceneContentsActive.
            this.SetSceneContentsActive(false);
        });
    }

    public override void Release()
    {
        base.Release();
        // Drops button references and the scene's delegates so this helper no longer calls back
        // into the scene.
        this.m_start_button = null;
        this.m_on_start_button_first = null;
        this.m_on_start_button_end = null;
        this.m_on_back_button = null;
        this.m_edit_button = null;
        this.m_back_button = null;
    }

    public void SetOnStartButtonDelegate(AppStagePreparationScene.OnStartButtonDelegate on_start_button_first, AppStagePreparationScene.OnStartButtonDelegate on_start_button_end)
    {
        this.m_on_start_button_first = on_start_button_first;
        this.m_on_start_button_end = on_start_button_end;
    }

    public void SetOnBackButtonDelegate(AppStagePreparationScene.OnStartButtonDelegate button_action)
    {
        this.m_on_back_button = button_action;
    }

    public override void SetSceneContentsActive(bool active)
    {
        base.SetSceneContentsActive(active);
        // Toggles the start, edit and back buttons together with the footer buttons.
        this.m_start_button.SetButtonEnabled(active);
        this.m_edit_button.SetButtonEnabled(active);
        this.m_back_button.SetButtonEnabled(active);
        AppFooterUI.GetInstance().SetButtonActive(active);
    }
}
