/*
 * A UITexture that shows item, card or gallery icons chosen by item category. Fixed-category icons
 * come from an item-icon atlas, and their UV rectangles are precomputed in a static dictionary
 * shared by all instances. That dictionary also caches the loading and locked placeholder rects
 * from the card atlas. Card images may need loading: ChangeImage requests the material and sets
 * LoadWait, and OnUpdate polls LoadWait until the material manager reports completion. Gallery
 * icons arrive through an asynchronous callback. Each path calls the optional change callback once
 * the image is applied, except when a card or gallery item is not found.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppUITextureComponent : UITexture {

	const string ITEM_ICON_ATLAS_PATH = "2D/UI/Texture/ItemIcon/UIAtlas_ItemIcon";
    const string LOADING_ICON_ATLAS_PATH = "2D/UI/Atlas/UIAtlas_Card";

    public enum eStatus
    {
        None,
        LoadWait
    }

    /// <summary>
    /// LoadWait is set only by the card branch of ChangeImage and cleared by LoadWait when the
    /// material is ready.
    /// </summary>
    private eStatus m_status = eStatus.None;

    public AppCardAssetManager.eCardSize CARD_SIZE = AppCardAssetManager.eCardSize.Icon;

    public delegate void OnImageChangedDelegate(AppUITextureComponent tex);

    private OnImageChangedDelegate m_on_image_change;

    private int m_item_id;
    private AppItemCategory.eItemCategoryID m_item_category;
    /// <summary>
    /// Static, so one atlas load and one rect table serve every instance; OnDestroy of any instance
    /// resets them.
    /// </summary>
    static private UIAtlas m_item_icon_atlas;
    /// <summary>
    /// Keys mix item-icon sprite names, weapon-type names and "lock", all in one dictionary.
    /// </summary>
    static private Dictionary<string, Rect> m_rects;

    private bool m_alphain = false;
    static UIAtlas m_card_image_atlas = null;

    private bool m_no_record_flag = false;

    protected override void OnUpdate()
    {
        base.OnUpdate();

        switch(m_status)
        {
            case eStatus.None:
                break;
            case eStatus.LoadWait:
                LoadWait();
                break;
        }

        if (m_alphain)
        {
            // Alpha rises by 0.5 per update, so a fade started at 0 finishes in two updates.
            alpha += (0.5f);
            if(alpha >= 1)
            {
                m_alphain = false;
            }
        }
    }

    public eStatus GetStatus()
    {
        return m_status;
    }
    
    /// <summary>
    /// Loaded once and kept for the process; OnDestroy does not clear it.
    /// </summary>
    private UIAtlas GetLoadingAtlas()
    {
        if(m_card_image_atlas == null)
        {
            m_card_image_atlas = aeResource.Load<UIAtlas>(aeResource.eTag.UIAtlas, LOADING_ICON_ATLAS_PATH);
        }

        return m_card_image_atlas;
    }

    /// <summary>
    /// Shows the ListBack_ sprite for the weapon type by pointing uvRect into the card atlas
    /// texture instead of using a separate texture.
    /// </summary>
    public void SetLoadingTexture(AppSkillDataHelper.eBubleAttackType weapon_type)
    {
        UIAtlas load_tex = GetLoadingAtlas();
        if (m_rects == null)
        {
            m_rects = new Dictionary<string, Rect>();
        }

        // The rect is computed once per weapon-type name and reused by every instance.
        if (!m_rects.ContainsKey(weapon_type.ToString()))
        {
            string name = "ListBack_" + weapon_type.ToString();
            UISpriteData data = load_tex.GetSprite(name);

            float tex_width = (float)load_tex.spriteMaterial.mainTexture.width;
            float tex_height = (float)load_tex.spriteMaterial.mainTexture.height;
            float w = data.width / tex_width;
            float h = data.height / tex_height;
            float x = data.x / tex_width;
            float y = data.y / tex_height;
            // Atlas sprite y counts down from the top, while UV y counts up from the bottom.
            // Example: in a 1024-high texture, a sprite at y 0 with height 256 gives h 0.25 and UV
            // y 1 - (0 + 0.25) = 0.75.
            y = 1.0f - (y + h);
            Rect rect = new Rect(x, y, w, h);
            m_rects.Add(weapon_type.ToString(), rect);
        }

        this.material = load_tex.spriteMaterial;
        this.mainTexture = load_tex.spriteMaterial.mainTexture;
        this.uvRect = m_rects[weapon_type.ToString()];
    }

    public void SetNoCollectTexture()
    {
        UIAtlas load_tex = GetLoadingAtlas();
        if(m_rects == null)
        {
            m_rects = new Dictionary<string, Rect>();
        }

        if (!m_rects.ContainsKey("lock"))
        {
            string name = "ListBack_Lock";
            UISpriteData data = load_tex.GetSprite(name);

            float tex_width = (float)load_tex.spriteMaterial.mainTexture.width;
            float tex_height = (float)load_tex.spriteMaterial.mainTexture.height;
            float w = data.width / tex_width;
            float h = data.height / tex_height;
            float x = data.x / tex_width;
            float y = data.y / tex_height;
            y = 1.0f - (y + h);
            Rect rect = new Rect(x, y, w, h);
            m_rects.Add("lock", rect);
        }

        this.material = load_tex.spriteMaterial;
        this.mainTexture = load_tex.spriteMaterial.mainTexture;
        this.uvRect = m_rects["lock"];

        // Marks this texture as the locked placeholder, so IsLoadingTexture returns false even
        // though it uses the loading atlas texture.
        SetNoRecordFlag(true);
    }

    public static AppUITextureComponent ChangeObjectImage(GameObject game_object, AppItemCategory.eItemCategoryID category)
    {
        return ChangeObjectImage(game_object, category, 0, AppCardAssetManager.eCardSize.Icon, null);
    }

    public static AppUITextureComponent ChangeObjectImage(GameObject game_object, AppItemCategory.eItemCategoryID category, OnImageChangedDelegate on_image_change)
    {
        return ChangeObjectImage(game_object, category, 0, AppCardAssetManager.eCardSize.Icon, on_image_change);
    }
    
    /// <summary>
    /// CARD_SIZE is set before ChangeImage because the card branch, and any later LoadWait, read
    /// it.
    /// </summary>
    public static AppUITextureComponent ChangeObjectImage(GameObject game_object, AppItemCategory.eItemCategoryID category, int card_id, AppCardAssetManager.eCardSize card_size, OnImageChangedDelegate on_image_change)
    {
        AppUITextureComponent texture = aeGameObject.GetComponent<AppUITextureComponent>(game_object);

        if(texture == null)
        {
            texture = aeGameObject.AddComponent<AppUITextureComponent>(game_object);
        }

        texture.CARD_SIZE = card_size;
        texture.ChangeImage(category, card_id, on_image_change);

        return texture;
    }

    public void ChangeImage(AppItemCategory.eItemCategoryID category)
    {
        ChangeImage(category, 0, null);
    }

    public void ChangeImage(AppItemCategory.eItemCategoryID category, OnImageChangedDelegate on_image_change)
    {
        ChangeImage(category, 0, on_image_change);
    }

    /// <summary>
    /// Stores the category, ID and callback for LoadWait to use later. Categories not listed in the
    /// switch change nothing and never call the callback.
    /// </summary>
    public void ChangeImage(AppItemCategory.eItemCategoryID category, int item_id, OnImageChangedDelegate on_image_change = null)
    {
        m_on_image_change = on_image_change;
        m_item_category = category;
        m_item_id = item_id;

        switch (m_item_category)
        {
            case AppItemCategory.eItemCategoryID.Stone:
            case AppItemCategory.eItemCategoryID.StoneFree:
                // StoneFree shares the Stone icon.
                SetChachedImage(AppItemCategory.eItemCategoryID.Stone);

                if (m_on_image_change != null)
                {
                    m_on_image_change(this);
                }
                break;
            case AppItemCategory.eItemCategoryID.Money:
            case AppItemCategory.eItemCategoryID.GachaPoint:
            case AppItemCategory.eItemCategoryID.StaminaTicket:
            case AppItemCategory.eItemCategoryID.GachaTicket:
            case AppItemCategory.eItemCategoryID.ContinueTicket:
            // These categories look up an atlas sprite named exactly after the category, so such a
            // sprite must exist.
            case AppItemCategory.eItemCategoryID.None:
                SetChachedImage(m_item_category);

                if (m_on_image_change != null)
                {
                    m_on_image_change(this);
                }
                break;
            case AppItemCategory.eItemCategoryID.Card:
                AppMasterCard card;
                card = AppDeckHelper.GetMasterCard(m_item_id);
                if (card != null)
                {
                    if (AppCardMaterialManager.GetInstance().HasMaterial(card.GetResourceID(), CARD_SIZE))
                    {
                        AppCardMaterialManager.GetInstance().SetCardTexture(this, card.GetResourceID(), CARD_SIZE);

                        if (m_on_image_change != null)
                        {
                            m_on_image_change(this);
                        }
                    }
                    else
                    {
                        // The image is applied later by LoadWait; the callback waits until then.
                        AppCardMaterialManager.GetInstance().AddCardMaterial(card.GetResourceID(), CARD_SIZE);
                        m_status = eStatus.LoadWait;
                    }
                }
                else
                {
                    // An unknown card ID clears the texture and does not call the callback.
                    this.mainTexture = null;
                }
                break;
            case AppItemCategory.eItemCategoryID.GalleryItem:
                // Linear search through the master item list; with no match, nothing changes and
                // no callback fires.
                AppGCVMasterItem gcv_item_detail = System.Array.Find(AppGCVMasterData.GetInstance().GetItemList(), (serch) =>
                {
                    return (serch.GetItemID() == item_id);
                });

                if (gcv_item_detail != null)
                {
                    AppGCVIcon.GetInstance().GetIcon(gcv_item_detail.GetIconID(), (tex) =>
                        {
                            // Material is cleared so that the downloaded texture is drawn
                            // directly, with the icon-sized UV rect.
                            this.material = null;
                            this.mainTexture = tex;
                            this.uvRect = AppCardAssetManager.CalcImageUVRect(AppCardAssetManager.eCardSize.Icon);

                            if (m_on_image_change != null)
                            {
                                m_on_image_change(this);
                            }
                        });
                }
                break;
        }
    }

    private void SetChachedImage(AppItemCategory.eItemCategoryID category)
    {
        // The rects for the whole atlas are built together with the first atlas load. If a sprite
        // name is already a key in the shared dictionary, Dictionary.Add throws.
        if(m_item_icon_atlas == null)
        {
            m_item_icon_atlas = aeResource.Load<UIAtlas>(aeResource.eTag.UIAtlas, ITEM_ICON_ATLAS_PATH);

            if (m_rects == null)
            {
                m_rects = new Dictionary<string, Rect>();
            }

            List<UISpriteData> sprite_list = m_item_icon_atlas.spriteList;
            float tex_width = (float)m_item_icon_atlas.spriteMaterial.mainTexture.width;
            float tex_height = (float)m_item_icon_atlas.spriteMaterial.mainTexture.height;

            for (int i = 0; i < sprite_list.Count; i++)
            {
                float w = sprite_list[i].width / tex_width;
                float h = sprite_list[i].height / tex_height;
                float x = sprite_list[i].x / tex_width;
                float y = sprite_list[i].y / tex_height;
                y = 1.0f - (y + h);

                Rect rect = new Rect(x, y, w, h);
                m_rects.Add(sprite_list[i].name, rect);
            }
        }

        this.material = m_item_icon_atlas.spriteMaterial;
        this.mainTexture = m_item_icon_atlas.spriteMaterial.mainTexture;
        // The category's enum name is the sprite lookup key.
        this.uvRect = m_rects[category.ToString()];
    }

    private void LoadWait()
    {
        switch (m_item_category)
        {
            case AppItemCategory.eItemCategoryID.None:
            case AppItemCategory.eItemCategoryID.Stone:
            case AppItemCategory.eItemCategoryID.StoneFree:
            case AppItemCategory.eItemCategoryID.Money:
            case AppItemCategory.eItemCategoryID.GachaPoint:
            case AppItemCategory.eItemCategoryID.StaminaTicket:
            case AppItemCategory.eItemCategoryID.GachaTicket:
                break;
            case AppItemCategory.eItemCategoryID.Card:
                // Waits on the manager's global IsCreateEnd flag rather than on this card's own
                // material, then applies the card texture and returns to None.
                if (AppCardMaterialManager.GetInstance().IsCreateEnd())
                {
                    AppMasterCard card;
                    card = AppDeckHelper.GetMasterCard(m_item_id);
                    AppCardMaterialManager.GetInstance().SetCardTexture(this, card.GetResourceID(), CARD_SIZE);

                    m_status = eStatus.None;

                    if (m_on_image_change != null)
                    {
                        m_on_image_change(this);
                    }
                }
                break;
        }
    }

    private void OnDestroy()
    {
        // This clears the shared static caches for every instance; the next SetChachedImage
        // reloads the atlas and rebuilds the rects.
        m_item_icon_atlas = null;
        if (m_rects != null)
        {
            m_rects.Clear();
            m_rects = null;
        }
    }



    public bool IsLoadingTexture()
    {
        // True while showing a loading placeholder from the card atlas, but not the locked
        // placeholder.
        return (this.mainTexture == GetLoadingAtlas().spriteMaterial.mainTexture && !m_no_record_flag); 
    }

    public bool GetNoRecordFlag()
    {
        return m_no_record_flag;
    }

    public void SetNoRecordFlag(bool no_record_flag)
    {
        m_no_record_flag = no_record_flag;
    }

    private void AlphaIn()
    {
        // Starts the fade in from transparent; OnUpdate raises alpha until it reaches 1.
        m_alphain = true;
        alpha = 0;
    }
}
