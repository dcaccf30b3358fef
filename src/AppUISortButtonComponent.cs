/*
 * Drives a sort-type picker: a main button opens a popup listing one button per
 * AppUserCardManager.eSortType. Awake wires the buttons and shows the manager's current sort type.
 * Choosing an entry highlights it, updates the main button's text sprites, hides the popup and,
 * once the hide animation ends, reports the new type through the delegate. While either animation
 * runs, the UI camera for m_layer_id is turned off to block input. SetLayerID and
 * SetOnSortButtonDelegate must be called before the buttons are used.
 */
using System;
using UnityEngine;

public class AppUISortButtonComponent : aeMonoBehaviourBase {

    private const string POPUP_OBJECT_NAME = "PopUP";
    private const string BUTTON_OBJECT_NAME = "Button";
    private const string SORT_BUTTON_TEXT_SPRITE_NAME = "Sort_";

    /// <summary>
    /// Sprite sets per button state; SetSortedStateAppearance gives the selected button the second
    /// table and all others this one, and shows entry 0 of the chosen set.
    /// </summary>
    public static readonly string[] BUTTON_IMAGE_NAMES = new string[]
    {
        "Button_G",
        "Button_G",
        "Button_G_1",
        "Button_G",
        "Button_R_1",
    };
    public static readonly string[] BUTTON_SELECT_IMAGE_NAMES = new string[]
    {
         "Button_R",
        "Button_R",
        "Button_R_1",
        "Button_R",
        "Button_R_1",
    };

    /// <summary>
    /// Indexed by the position of each value in Enum.GetValues(eSortType), which is also the button
    /// ID.
    /// </summary>
    private aeUIImageButtonComponent[] m_button;
    private AppSortButtonController.OnSortTypeChangeDelegate m_on_sort;

    private long m_layer_id;
    private UISprite m_text_image;
    private UISprite m_text_on_image;
    private aeUIAnimationComponent m_show_animation;

    private void Awake()
    {
        // Expects a child named PopUP holding an AppItemTableComponent and an animation, and a
        // child named Button whose first child is the main button with Tex and Tex_On sprites.
        GameObject child = aeGameObject.GetObjectChild(gameObject, POPUP_OBJECT_NAME);

        GameObject button = aeGameObject.GetObjectChild(gameObject, BUTTON_OBJECT_NAME);
        aeUIButtonComponent button_component = aeGameObject.GetComponent<aeUIButtonComponent>(button.transform.GetChild(0).gameObject);
        m_text_image = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(button_component.gameObject , "Tex"));
        m_text_on_image = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(button_component.gameObject , "Tex_On"));

        AppItemTableComponent component = aeGameObject.GetComponent<AppItemTableComponent>(child);
        m_show_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(child);
       
        button_component.RegistrButtonActionEvent(OnSortButton);

        AppUserCardManager.eSortType[] type_array = (AppUserCardManager.eSortType[])Enum.GetValues(typeof(AppUserCardManager.eSortType));
        aeUIButtonComponent[] button_array = new aeUIButtonComponent[type_array.Length];
        m_button = new aeUIImageButtonComponent[type_array.Length];
        for (int i = 0; i < type_array.Length; i++)
        {
            // Each popup entry is found by the enum value's name as its key.
            GameObject target_button = component.GetObjectFromKey(type_array[i].ToString());
            button_array[i] = aeGameObject.GetComponent<aeUIButtonComponent>(target_button);
            // The ID is the loop position, and OnSortChangeButton casts it straight back to
            // eSortType, so this mapping holds while the enum values run 0, 1, 2 and so on.
            button_array[i].SetID(i);
            button_array[i].RegistrButtonActionEvent(OnSortChangeButton);
            m_button[i] = aeGameObject.GetComponent<aeUIImageButtonComponent>(target_button);
        }

        SetSortedStateAppearance((int)AppUserCardManager.GetInstance().GetSortType());
    }

    /// <summary>
    /// The camera is switched back on only in the show animation's completion callback.
    /// </summary>
    private void OnSortButton(aeUIButtonComponent button)
    {
        aeLayerManager.SetUICameraActive(m_layer_id, false);
        m_show_animation.SetActiveAnimation(true, (aeUIAnimationComponent comp) =>
        {
            aeLayerManager.SetUICameraActive(m_layer_id, true);
        });
    }

    private void OnSortChangeButton(aeUIButtonComponent button)
    {
        int id = button.GetID();
        AppUserCardManager.eSortType sort_type = (AppUserCardManager.eSortType)id;
        // The highlight changes at once, but the delegate fires only after the popup has finished
        // hiding.
        SetSortedStateAppearance(id);
        aeLayerManager.SetUICameraActive(m_layer_id, false);
        m_show_animation.SetActiveAnimation(false, (aeUIAnimationComponent comp) =>
        {
            if (m_on_sort != null)
            {
                m_on_sort(sort_type);
            }
            aeLayerManager.SetUICameraActive(m_layer_id, true);
        });
    }

    private void SetSortedStateAppearance(int id)
    {
        AppUserCardManager.eSortType sorted_type = (AppUserCardManager.eSortType)id;

        for(int i = 0; i < m_button.Length; i++)
        {
            string[] sprite_names = (id == i) ? BUTTON_SELECT_IMAGE_NAMES : BUTTON_IMAGE_NAMES;

            m_button[i].SPRITE_NAMES = sprite_names;
            m_button[i].TARGET_SPRITE.spriteName = sprite_names[0];
        }

        // For example, for a sort type named Level the text sprite becomes Sort_Level and the
        // pressed variant Sort_Level_1; MakePixelPerfect resizes each to the new sprite.
        m_text_image.spriteName = SORT_BUTTON_TEXT_SPRITE_NAME + sorted_type.ToString();
        m_text_image.MakePixelPerfect();

        m_text_on_image.spriteName = SORT_BUTTON_TEXT_SPRITE_NAME + sorted_type.ToString() + "_1";
        m_text_on_image.MakePixelPerfect();
    }

    public void SetOnSortButtonDelegate(AppSortButtonController.OnSortTypeChangeDelegate on_sort)
    {
        m_on_sort = on_sort;
    }

    public void SetLayerID(long layer_id)
    {
        m_layer_id = layer_id;
    }
}
