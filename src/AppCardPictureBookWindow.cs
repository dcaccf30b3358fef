/*
 * Shows a card-details window for a card-collection view, reusing AppCardDetailsWindow's fields
 * and handlers but filling them for a card the player may not own. A single lazily built instance
 * is used: Show stores the card and callback, builds the UI hierarchy once through Create, then
 * CreateObject refills the labels, sprites and textures on every call. The normal card image
 * arrives through an asynchronous load callback, which also seeds the full-view texture.
 * OnFullImageButton later compares the two textures to decide whether the full image still has to
 * be loaded. The voice button is shown only when the card has a voice ID.
 */
using UnityEngine;

public class AppCardPictureBookWindow : AppCardDetailsWindow
{ 
    /// <summary>
    /// Local position given to the cost number's parent in CreateObject, overriding the prefab
    /// layout for this window.
    /// </summary>
    private static readonly Vector2 COST_POSITION = new Vector2(242f, -42f);

    /// <summary>
    /// Shared instance; Release clears it so the next GetInstance builds a fresh window.
    /// </summary>
    private static AppCardPictureBookWindow m_instance;

    /// <summary>
    /// Creates the single instance lazily on the first call; the window's GameObject is not built
    /// here but later, in Show.
    /// </summary>
    public static AppCardPictureBookWindow GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new AppCardPictureBookWindow();
        }
        return m_instance;
    }

    public override void Show(AppCardDataInterface card, OnOkButtonDelegate on_ok, bool delete_cache)
    {
        m_flag.On((int)eFlag.Active);
        m_on_ok = on_ok;
        m_card = card;
        // Create runs only while m_game_object is null, so repeated Show calls reuse the hierarchy
        // built by the first one.
        if (m_game_object == null)
        {
            Create();
        }

        // Turns off the other UI cameras so only this window's layer takes input while it is open.
        aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
        // The root stays hidden while CreateObject refills its contents; CreateObject activates it
        // again on both the voice and the no-voice path.
        m_game_object.SetActive(false);
        m_delete_cache = delete_cache;
        CreateObject();
    }

    protected override void CreateObject()
    {
        // Starts the normal-size asset load for the card up front; the still-image case below
        // registers its end callback on the same size and resource ID.
        AppCardAssetManager.GetInstance().StartLoad(m_card.GetResourceID(), new AppCardAssetManager.eCardSize[] { AppCardAssetManager.eCardSize.Normal });

        AppItemTableComponent parent = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);
        AppItemTableComponent child = aeGameObject.GetComponent<AppItemTableComponent>(parent.GetObjectFromKey(eWindowObjectID.CardDetails.ToString()));

        // Attack, recovery and ammo values below are read from this status, which is obtained with
        // 1 as the second argument.
        AppWeaponParameter weapon_status = AppWeaponParameter.GetWeaponStatus(m_card, 1);

        // Cleared so the still-image load callback below can tell that the full texture is unset
        // and seed it with the normal image.
        m_full_texture.mainTexture = null;

        // Each name of eDetailsObjectID is used as a key into the details table; names that have
        // no case here are left untouched.
        string[] names = System.Enum.GetNames(typeof(eDetailsObjectID));
        for (int i = 0; i < names.Length; i++)
        {
            GameObject obj = child.GetObjectFromKey(names[i]);
            UILabel label = null;
            switch (names[i])
            {
                case "CardTitle":
                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    if (label != null)
                    {
                        label.text = m_card.GetName();
                    }
                    break;
                case "Reality":
                    UISprite sprite_reality = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    // The sprite name is "Flame_" followed by the name of the
                    // AppSkillDataHelper.eReality member that the rarity number maps to; a number
                    // that matches no member contributes its digits instead.
                    sprite_reality.spriteName = "Flame_" + (AppSkillDataHelper.eReality)m_card.GetRarity();
                    sprite_reality.MakePixelPerfect();
                    break;
                case "WeaponType":
                    UISprite type = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(obj, "Type"));
                    type.spriteName = "InfoFlame_" + m_card.GetAttackType();
                    type.MakePixelPerfect();
                    break;
                case "Cost":
                    AppNumberComponent cost = aeGameObject.GetComponent<AppNumberComponent>(obj);
                    cost.SetNumber(m_card.GetCost());
                    // Moves the cost's parent object, not the number component itself.
                    cost.transform.parent.localPosition = COST_POSITION;
                    break;
                case "Grow":
                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    if (label != null)
                    {
                        label.text = AppWeaponParameter.GetGrowTypeName(m_card.GetGrowType());
                    }
                    break;
                case "Expandable":
                case "Level":
                case "Exp":
                    // Level, experience and the expandable marker are hidden in this view.
                    obj.SetActive(false);
                    break;
                case "RemineCount":
                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    // Joins the ammo count and the recovery value with a multiplication sign, so
                    // 30 and 5 give "30×5".
                    label.text = weapon_status.GetAmmoCount().ToString() + "×" + m_card.GetAmmoRecoverPercount().ToString();
                    break;
                case "Attack":
                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    if (label != null)
                    {
                        label.text = AppNumber.NumToCommaString(weapon_status.GetAttackPower());
                    }
                    break;
                case "Recover":
                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    if (label != null)
                    {
                        label.text = AppNumber.NumToCommaString(weapon_status.GetRecoveryRate());
                    }
                    break;
                // When the card has no skill, both the description and the title fall back to
                // fixed placeholder text.
                case SKILL_OBJECT_NAME:
                    AppMasterCardSkill skill = AppDeckHelper.GetCardSkill(m_card);

                    label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, LABEL_OBJECT_NAME));
                    UILabel title = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(obj, SKILL_OBJECT_NAME));
                    if (label != null)
                    {
                        label.text = skill != null ? skill.GetDesc() : "無し";
                    }
                    if (title != null)
                    {
                        title.text = skill != null ? skill.GetTitle() : "スキル無し";
                        title.MakePixelPerfect();
                    }
                    break;
                case STILL_OBJECT_NAME:
                    // The still texture is looked up again on each call and kept in
                    // m_normal_texture, which OnFullImageButton compares against the full texture.
                    m_normal_texture = aeGameObject.GetComponent<UITexture>(aeGameObject.GetObjectChild(obj, STILL_OBJECT_NAME));
                    m_normal_texture.mainTexture = null;

                    // The full-image button stays unclickable until the card image arrives, so
                    // OnFullImageButton cannot be reached through it before the textures are set.
                    m_full_image_button.collider.enabled = false;

                    // When loading ends, the normal texture receives the image and the button is
                    // re-enabled; the full texture gets the same image only if it is still empty,
                    // which keeps the two textures equal until the real full image is loaded.
                    AppCardAssetManager.GetInstance().StartLoadCallBackOnEnd(AppCardAssetManager.eCardSize.Normal, m_card.GetResourceID(), new AppCardAssetManager.OnLoadEndDelegate(((tex, size, id) =>
                    {
                        if (m_normal_texture != null)
                        {
                            m_normal_texture.mainTexture = tex;
                            m_full_image_button.collider.enabled = true;
                        }
                        if (m_full_texture != null && m_full_texture.mainTexture == null)
                        {
                            m_full_texture.mainTexture = tex;
                        }
                    })));
                    break;
                // Kept in m_fovarite_object and hidden for this view.
                case "Favorite":     //お気に入りボタン   図鑑ではお気に入り無いので…
                    m_fovarite_object = obj;
                    m_fovarite_object.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        // With no voice ID the voice button is hidden, the loading flag is cleared and the window
        // is shown at once; the early return skips the download and the repositioning below.
        if (m_card.GetVoiceID() == 0)//ボイス無いならおしまい
        {
            m_flag.Off((int)eFlag.VoiceLoading);
            m_voice_button_oobject.gameObject.SetActive(false);
            m_game_object.SetActive(true);
            return;
        }
        else
        {
            AppCardVoiceManager.GetInstance().StartDownLoadList(new int[] { m_card.GetVoiceID() });
        }

        // The voice button is shown but left unclickable while the download started above is
        // pending.
        m_flag.On((int)eFlag.VoiceLoading);
        m_voice_button_oobject.gameObject.SetActive(true);
        m_voice_button_oobject.collider.enabled = false;
        m_game_object.SetActive(true);

        //ボイスボタンの位置調整
        Vector3 pos = m_voice_button_oobject.transform.parent.localPosition;
        pos.x = 0;
        m_voice_button_oobject.transform.parent.localPosition = pos;
    }

    protected override void Create()
    {
        // Loads the window prefab, takes a handle from AppUIRootSecond and attaches the prefab to
        // that handle's panel; all later camera toggles use m_handle_id.
        m_game_object = aeResource.Load<GameObject>(WINDOW_PREFAB_PATH, true);
        m_handle_id = AppUIRootSecond.GetHandleID();
        aeLayerManager.SetGameObjectToPanel(m_handle_id, m_game_object);

        Transform transform = m_game_object.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        AppItemTableComponent parent = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);

        //Okボタン
        m_ok_button = aeGameObject.GetComponent<aeUIButtonComponent>(parent.GetObjectFromKey(eWindowObjectID.OkButton.ToString()));
        m_ok_button.RegistrButtonActionEvent(OnOkButton);

        // お気に入りボタン         //JP-80 図鑑ではお気に入り押せないように…っていうか未所持だからねぇ？
        GameObject fovariteButton = parent.GetObjectFromKey(eWindowObjectID.FovariteButton.ToString());
        // The favourite button is hidden once here; CreateObject also hides the table entry named
        // Favorite on every call.
        fovariteButton.SetActive(false);

        // ボイス
        m_voice_button_oobject = parent.GetObjectFromKey(eWindowObjectID.VoiceButton.ToString());
        aeUIButtonComponent voice_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_voice_button_oobject);
        voice_button.RegistrButtonActionEvent(OnVoiceButton);

        // 全身表示ボタン
        m_full_image_button = aeGameObject.GetComponent<aeUIButtonComponent>(parent.GetObjectFromKey(eWindowObjectID.FullImageButton.ToString()));
        m_full_image_button.RegistrButtonActionEvent(OnFullImageButton);
        GameObject full_still_texture_object = parent.GetObjectFromKey(eWindowObjectID.StillFull.ToString());
        m_full_texture = aeGameObject.GetComponent<AppUITextureComponent>(full_still_texture_object);
        //全身表示閉じるボタン
        m_full_close_button = aeGameObject.GetComponent<aeUIButtonComponent>(full_still_texture_object.transform.parent.gameObject);
        m_full_close_button.RegistrButtonActionEvent(OnFullImageCloseButton);
        m_still_collider = m_full_close_button.collider;
        //全身表示アニメーション
        m_full_image_animation_object = aeGameObject.GetComponent<aeUIAnimationComponent>(parent.GetObjectFromKey(eWindowObjectID.FullImageAnimation.ToString()));

        // This alpha tween is set to 1 when the full view finishes opening and to 0 when it
        // finishes closing.
        m_full_image_animation_alpha = aeGameObject.GetComponent<AppTweenAlpha>(m_full_image_animation_object.gameObject);

    }

    protected override void OnOkButton(aeUIButtonComponent button)
    {
        // Input to this window is cut off first so OK cannot be pressed again while the hide
        // coroutine runs; an m_playing_voice of -1 means no voice is playing.
        m_animation_button = button;
        aeLayerManager.SetUICameraActive(m_handle_id, false);

        if (m_playing_voice != -1)
        {
            AppAssetSoundManager.GetVoice().Stop(m_playing_voice);
            m_playing_voice = -1;
        }

        aeCoroutine.Execution(HiddenOnButtonAnimationEnd());
    }

    protected override void OnFullImageButton(aeUIButtonComponent button)
    {
        //JP-1217 全身画像でのボイス再生
        if(m_card.GetVoiceID()!=0)
        {
            PlayVoise();
        }

        //未生成なら生成
        if (m_full_texture.mainTexture == m_normal_texture.mainTexture) //全身画像とスチル画像が同じアドレスだったら
        {
            // The UIPanel above the full texture is found once and cached for use in the load
            // callback.
            if (m_panel == null)
            {
                m_panel = m_full_texture.gameObject.GetComponentInParent<UIPanel>();
            }
            // Closing is blocked until the full image arrives; the callback then re-enables it and
            // adds the texture to the panel.
            m_still_collider.enabled = false;
            //入れ替え
            m_full_texture.ChangeImage(AppItemCategory.eItemCategoryID.Card, m_card.GetResourceID(),(tex) => {
                m_still_collider.enabled = true;
                m_panel.AddWidget(m_full_texture);
            });

        }

        //ボタンの自操作無効
        m_voice_button_oobject.collider.enabled = false;
        m_ok_button.collider.enabled = false;


        // Input to this window is blocked for the length of the opening animation and restored in
        // its end callback.
        aeLayerManager.SetUICameraActive(m_handle_id, false);
        m_full_image_animation_object.SetActiveAnimation(true, (anim) =>
        {
            aeLayerManager.SetUICameraActive(m_handle_id, true);
            m_full_image_animation_alpha.ALPTHA = 1;
        });
    }

    protected override void OnFullImageCloseButton(aeUIButtonComponent button)
    {
        // Closing stops any voice that is playing, such as one started by OnFullImageButton.
        if (m_playing_voice != -1)
        {
            AppAssetSoundManager.GetVoice().Stop(m_playing_voice);
            m_playing_voice = -1;
        }
        //ボタンの自操作可能
        m_voice_button_oobject.collider.enabled = true;
        m_ok_button.collider.enabled = true;

        // Mirrors the opening sequence: input is blocked during the closing animation and restored
        // at its end, with the alpha set back to 0.
        aeLayerManager.SetUICameraActive(m_handle_id, false);
        m_full_image_animation_object.SetActiveAnimation(false, (anim) =>
        {
            aeLayerManager.SetUICameraActive(m_handle_id, true);
            m_full_image_animation_alpha.ALPTHA = 0;
        });
    }

    public override void Release()
    {
    	// Base cleanup runs first, then the instance is dropped so that GetInstance builds a new
    	// window.
    	base.Release();
    	m_instance = null;
    }
}
