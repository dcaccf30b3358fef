/*
 * Holds the filter state for a card list (an all/possess choice, a set of rarities and a set of
 * weapon types) and presents it as a popup of toggle buttons. Create builds the popup from a
 * prefab and wires each button by its index. Taps toggle entries in the current lists and swap the
 * button sprite, and the decide button closes the popup and calls the owner's callback. A snapshot
 * of the previous state is kept beside the current one, and HasChanged compares the two and then
 * refreshes the snapshot, so an owner can skip work when the filter is unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppNarrowDownWindow : aeBase
{
    public delegate void OnNarrowDownTypeChangeDelegate();

    /// <summary>
    /// Sprite names for an unselected button; SetButtonImageSelect shows the first entry and hands
    /// the whole array to the button.
    /// </summary>
    public static readonly string[] BUTTON_OFF_IMAGE_NAMES = new string[]
    {
        "Button_OFF",
        "Button_OFF",
        "Button_OFF",
        "Button_OFF",
        "Button_OFF"
    };

    private const string PREFAB_PATH = "2D/UI/Prefab/UIP_NarrowDown";
    private enum eObjectID
    {
        Button,
        Popup,
    }
    /// <summary>
    /// Values must follow the order of the popup's OBJECT_LIST, because each button gets its list
    /// index as its ID and the tap handler casts that ID back to this enum.
    /// </summary>
    private enum eNarrowButtons
    {
        ALL,
        Possess,
        SR,
        R,
        N,
        Single,
                Speed ,
                Charge ,
                Power,
                ALLType,
        DesideButton
    }


    private GameObject m_game_object;
    /// <summary>
    /// Current filter state, changed by taps on the popup buttons.
    /// </summary>
    private bool m_is_all ;
    private List<AppSkillDataHelper.eReality> m_realityes;
    private List<AppSkillDataHelper.eBubleAttackType> m_weapon_types;

    /// <summary>
    /// Snapshot of the state at the last detected change; HasChanged compares the current state
    /// against it.
    /// </summary>
    private bool                m_is_all_prev;
    private List<AppSkillDataHelper.eReality> m_realityes_prev;
    private List<AppSkillDataHelper.eBubleAttackType> m_weapon_types_prev;


    private OnNarrowDownTypeChangeDelegate m_on_narrow_down_type_change;

    private aeUIAnimationComponent m_show_animation;
    private long m_handle_id;

    private aeUIButtonComponent[] m_narrow_down_buttons;
    private aeUIImageButtonComponent[] m_narrow_down_button_images;

    public AppNarrowDownWindow(OnNarrowDownTypeChangeDelegate call_back)
    {
        // The current state and the snapshot both start with every rarity and weapon type selected
        // and the all option on, so HasChanged reports false until a tap changes something.
        m_is_all = m_is_all_prev = true;

        m_realityes = new List<AppSkillDataHelper.eReality>();
        m_realityes.Add(AppSkillDataHelper.eReality.N);
        m_realityes.Add(AppSkillDataHelper.eReality.R);
        m_realityes.Add(AppSkillDataHelper.eReality.SR);

        m_realityes_prev = new List<AppSkillDataHelper.eReality>();
        m_realityes_prev.Add(AppSkillDataHelper.eReality.N);
        m_realityes_prev.Add(AppSkillDataHelper.eReality.R);
        m_realityes_prev.Add(AppSkillDataHelper.eReality.SR);

        m_weapon_types = new List<AppSkillDataHelper.eBubleAttackType>();
        m_weapon_types.Add(AppSkillDataHelper.eBubleAttackType.SingleShoot);
        m_weapon_types.Add(AppSkillDataHelper.eBubleAttackType.BomShoot);
        m_weapon_types.Add(AppSkillDataHelper.eBubleAttackType.ChargeShoot);
                m_weapon_types.Add(AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot);
        m_weapon_types.Add(AppSkillDataHelper.eBubleAttackType.ALL);

        m_weapon_types_prev = new List<AppSkillDataHelper.eBubleAttackType>();
        m_weapon_types_prev.Add(AppSkillDataHelper.eBubleAttackType.SingleShoot);
        m_weapon_types_prev.Add(AppSkillDataHelper.eBubleAttackType.BomShoot);
        m_weapon_types_prev.Add(AppSkillDataHelper.eBubleAttackType.ChargeShoot);
                m_weapon_types_prev.Add(AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot);
        m_weapon_types_prev.Add(AppSkillDataHelper.eBubleAttackType.ALL);

        m_on_narrow_down_type_change = call_back;

        Create();
    }


    private void Create()
    {
        m_game_object = aeResource.Load<GameObject>(PREFAB_PATH, true);
        // Registers a layer of its own, so the camera toggles below can target this popup
        // separately from other UI.
        m_handle_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
        aeLayerManager.SetGameObjectToPanel(m_handle_id, m_game_object);

        Transform transform = m_game_object.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        AppItemTableComponent parent = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);

        //絞り込むボタン
        aeUIButtonComponent show_button = aeGameObject.GetComponent<aeUIButtonComponent>(parent.GetObjectFromKey(eObjectID.Button.ToString()));
        show_button.RegistrButtonActionEvent(OnShowButtonTaped);
        //絞り込みポップアップ
        GameObject popup = parent.GetObjectFromKey(eObjectID.Popup.ToString());
        m_show_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(popup);

        AppItemTableComponent child = aeGameObject.GetComponent<AppItemTableComponent>(popup);

        // One button component and one image component are collected per entry of the popup table,
        // in table order.
        int button_count = child.OBJECT_LIST.Length;
        m_narrow_down_buttons = new aeUIButtonComponent[button_count];
        m_narrow_down_button_images = new aeUIImageButtonComponent[button_count];
        for (int i = 0; i < button_count; i++)
        {
            m_narrow_down_buttons[i] = aeGameObject.GetComponent<aeUIButtonComponent>(child.OBJECT_LIST[i].OBJECT);
            m_narrow_down_button_images[i] = aeGameObject.GetComponent<aeUIImageButtonComponent>(child.OBJECT_LIST[i].OBJECT);
            m_narrow_down_buttons[i].SetID(i); //あまりクリーンなやり方じゃないな…

            // Every button except the decide one toggles a filter; the starting sprites show
            // everything selected except Possess, matching m_is_all being true and the full lists.
            if(i != (int)eNarrowButtons.DesideButton)
            {
                m_narrow_down_buttons[i].RegistrButtonActionEvent(OnNarrowDownButtonTaped);
                SetButtonImageSelect(m_narrow_down_button_images[i], (i!=(int)eNarrowButtons.Possess) );
            }
            else
            {
                m_narrow_down_buttons[i].RegistrButtonActionEvent(OnDesideButtonTaped);
            }
        }

        // The popup starts hidden; the show button opens it with its animation.
        popup.SetActive(false);
    }

    private void OnShowButtonTaped(aeUIButtonComponent button)
    {
        // Other UI cameras are turned off so only the popup takes input, and the popup's own
        // camera stays off until the opening animation ends.
        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
        aeLayerManager.SetUICameraActive(m_handle_id, false);
        m_show_animation.SetActiveAnimation(true, (anim) => {
            aeLayerManager.SetUICameraActive(m_handle_id, true);
        });
    }

    private void OnNarrowDownButtonTaped(aeUIButtonComponent button)
    {
        bool result = false;

                switch ((eNarrowButtons)button.GetID())
                {
                        case eNarrowButtons.ALL:
                        case eNarrowButtons.Possess:
                                // ALL and Possess act as a radio pair: one is shown selected and
                                // the other not, and m_is_all records which one it is.
                                m_is_all = (eNarrowButtons)button.GetID() == eNarrowButtons.ALL ? true : false;
                                if (m_is_all)
                                {
                                    SetButtonImageSelect(m_narrow_down_button_images[(int)eNarrowButtons.ALL], true);
                                    SetButtonImageSelect(m_narrow_down_button_images[(int)eNarrowButtons.Possess], false);
                                }
                                else
                                {
                                    SetButtonImageSelect(m_narrow_down_button_images[(int)eNarrowButtons.ALL], false);
                                    SetButtonImageSelect(m_narrow_down_button_images[(int)eNarrowButtons.Possess], true);
                                }

                                // Returning here skips the shared sprite update at the end of the
                                // method, since both sprites of the pair have already been set.
                                return;  //specialだから早上がり
                        case eNarrowButtons.SR:
                                result = NarrowDownRarity(AppSkillDataHelper.eReality.SR);
                                break;
                        case eNarrowButtons.R:
                                result = NarrowDownRarity(AppSkillDataHelper.eReality.R);
                                break;
                        case eNarrowButtons.N:
                                result = NarrowDownRarity(AppSkillDataHelper.eReality.N);
                                break;

                        case eNarrowButtons.Single:
                                result = NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType.SingleShoot);
                                break;
                        // Speed maps to ContinuouslyShoot and Power to BomShoot; ALLType toggles
                        // the ALL entry like any other type, without touching the other entries.
                        case eNarrowButtons.Speed:
                                result = NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot);
                                break;
                        case eNarrowButtons.Charge:
                                result = NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType.ChargeShoot);
                                break;
                        case eNarrowButtons.Power:
                                result = NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType.BomShoot);
                                break;
                        case eNarrowButtons.ALLType:
                                result = NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType.ALL);
                                break;
        }

        // result is the entry's new membership, so the tapped button is shown selected exactly
        // when its value is now in the list.
        SetButtonImageSelect(m_narrow_down_button_images[(int)button.GetID()], result);
    }

    private void SetButtonImageSelect(aeUIImageButtonComponent button, bool select)
    {
        // Selected buttons take AppUISortButtonComponent's names; the first name becomes the
        // visible sprite.
        string[] names = select ? AppUISortButtonComponent.BUTTON_IMAGE_NAMES : BUTTON_OFF_IMAGE_NAMES; 
        button.SPRITE_NAMES = names;
        button.TARGET_SPRITE.spriteName = names[0];
    }

    private bool NarrowDownRarity(AppSkillDataHelper.eReality rarity)
    {
        // Toggles the rarity and returns whether it is now included: with SR in the list, Contains
        // gives true, SR is removed and false is returned. A value is added only when absent, so
        // no duplicates arise.
        bool result = m_realityes.Contains(rarity);
        if (result)
        {
            m_realityes.Remove(rarity);
        }
        else
        {
            m_realityes.Add(rarity);
        }
        return !result;
    }

    private bool NarrowDownWeaponType(AppSkillDataHelper.eBubleAttackType type)
    {
        // Same toggle as NarrowDownRarity but for weapon types; an emptied list stays empty until
        // a type is tapped again.
        bool result = m_weapon_types.Contains(type);
        if (result)
        {
            m_weapon_types.Remove(type);
        }
        else
        {
            m_weapon_types.Add(type);
        }
        return !result;
    }

    private void OnDesideButtonTaped(aeUIButtonComponent button)
    {
        // Input is blocked during the closing animation; its end callback re-enables other UI
        // cameras with handle -1 and then notifies the owner, if a callback was given.
        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
        aeLayerManager.SetUICameraActive(m_handle_id, false);
        m_show_animation.SetActiveAnimation(false, (anim) =>
        {
            aeLayerManager.SetOtherUICameraActive(-1, true);
            if (m_on_narrow_down_type_change != null)
            {
                m_on_narrow_down_type_change();
            }
        });
    }

    public bool IsAll() { return m_is_all; }
    /// <summary>
    /// ToArray returns copies, so callers cannot alter the filter lists through these results.
    /// </summary>
    public AppSkillDataHelper.eReality[] GetRarityes() { return m_realityes.ToArray(); }
    public AppSkillDataHelper.eBubleAttackType[] GetWeaponTypes() { return m_weapon_types.ToArray(); }

    /// <summary>
    /// Has a side effect: when any part differs it snapshots the current state, so an immediate
    /// second call returns false. The checks stop at the first difference.
    /// </summary>
    public bool HasChanged()
    {
        if (m_is_all != m_is_all_prev)
        {
            OverWriteStatus();
            return true;
        }
        if (!IsSameList<AppSkillDataHelper.eReality>(m_realityes, m_realityes_prev))
        {
            OverWriteStatus();
            return true;
        }
        if (!IsSameList<AppSkillDataHelper.eBubleAttackType>(m_weapon_types, m_weapon_types_prev))
        {
            OverWriteStatus();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Order-insensitive comparison: the counts must be equal and every item of a must be found in
    /// b, so [N, R, SR] and [SR, N, R] match. This relies on the lists holding no duplicates, which
    /// the toggle methods ensure.
    /// </summary>
    private bool IsSameList<T>(List<T> a, List<T> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            if (!b.Contains(a[i]))
            {
                return false;
            }
        }
        return true;
    }

    private void OverWriteStatus()
    {
        m_is_all_prev = m_is_all;
        // New lists are made so that later toggles on the current lists do not alter the snapshot.
        m_realityes_prev = new List<AppSkillDataHelper.eReality>(m_realityes);
        m_weapon_types_prev = new List<AppSkillDataHelper.eBubleAttackType>(m_weapon_types);
    }

    public override void Dispose()
    {
        // Drops the references to the lists, the callback and the UI components after the base
        // cleanup.
        base.Dispose();
        m_game_object = null;
        m_realityes = null;
        m_weapon_types = null;
        m_realityes_prev = null;
        m_weapon_types_prev = null;
        m_on_narrow_down_type_change = null;

        m_show_animation = null;
        m_narrow_down_buttons = null;
        m_narrow_down_button_images = null;
    }
}
