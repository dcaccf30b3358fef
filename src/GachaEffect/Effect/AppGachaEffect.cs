/*
 * Runs a card-draw presentation: the constructor finds the scene's UI and timeline objects, wires
 * the Next, Skip, Detail and OK buttons, queues downloads of navigator motions, voices and model,
 * builds background and camera, and calls the load callback once navigator, background and every
 * card texture are ready. StartEffect then chains navigator motions through completion callbacks:
 * start, black hole, camera move, PlayThrowEffect (chosen by the highest rarity drawn), then
 * PlayThrow, which spawns card models and calls PatternEffect to reveal the card at m_card_index.
 * The buttons advance m_card_index or call EndEffect, which hides the UI and invokes the caller's
 * end callback. StartEffect must follow the load callback, because PlayMotion returns without
 * calling back while the navigator model is missing, which stops the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppGachaEffect : aeBase
{
    /// <summary>
    /// Keys for m_ui_list; Card, Flame, New and Rank are looked up in the scene's item table by
    /// ToString(), so those member names must match the table keys.
    /// </summary>
    public enum eGachaUIType
    {
        Main,
        Card,
        Flame,
        New,
        Rank,
        NextButton,
        SkipButton,
        DetailButton,
    }

    /// <summary>
    /// Keys for m_navi_motion; Normal, Rare and SuperRare are picked by the highest card rarity in
    /// PlayThrowEffect.
    /// </summary>
    public enum eGachaMotionType
    {
        Start,
        BlackHole,
        CameraMove,
        Normal,
        Rare,
        SuperRare,
        Throw,
        Idling,
        DefaultIdling
    }

    /// <summary>
    /// Keys for m_voice_list, filled from the scene setting; a type with no entries makes PlayVoice
    /// return silently.
    /// </summary>
    public enum eGachaVoiceType
    {
        Start,
        Search,
        Throw,
        Normal,
        Rare,
        SuperRare,
    }

    private const string CAMERA_PATH = "Camera/Prefab/Cam_Prefab";
    private const string NAVI_MODEL = "N0_MOD_0";

    private const string CARD_EFFECT_NAME = "UIA_GachaEffectUI_";
    private const string CARD_EFFECT_OBJECT_NAME = "UIP_GachaEffectUI";

    private const string THROW_EFFECT_NAME = "UIA_GachaDiff_";
    private const string THROW_EFFECT_OBJECT_NAME = "UIP_GachaDifference";

    private const string CARD_TIME_LINE_NAME = "CardTimeLineObject";

    private const string NEXT_UI_PATH = "2D/UI/Prefab/UIP_Gacha_TapToNext";
    private const string SKIP_UI_PATH = "2D/UI/Prefab/UIP_Gacha_SkipBtn";
    private const string DETAIL_UI_PATH = "2D/UI/Prefab/UIP_Gacha_DetailBtn";

    private const string FREE_BLACKHOLE_PATH = "Dummy_Resources/Gacha/GACHA_MOD_BH0";
    private const string TOLL_BLACKHOLE_PATH = "Dummy_Resources/Gacha/GACHA_MOD_BH1";

    private const string JUNK_OBJECT_PATH = "Dummy_Resources/Gacha/GachaJunkObject";

    /// <summary>
    /// Passed to AppCallbackAction.WaitAction like the two time constants below; StartEffect uses
    /// it to delay making the navigator opaque.
    /// </summary>
    private const int START_DRAW_WAIT_FRAME = 2;
    private const float START_VOICE_TIME = 1.3f;
    private const float BLACKHOLE_IN_TIME = 1.3f;

    public delegate void LoadComplete();
    public delegate void EndGachaEffect();
    public delegate void MotionCallback();
    public delegate void DownloadComplete();

    /// <summary>
    /// BG_POS goes to CreateBG, BLACK_HOLE_POS is the black hole's local position, LAST_CAMERA_POS
    /// is where Skip snaps the camera's first child, NAVI_POS is the navigator's world position and
    /// CAMERA_POS is that child's starting local position.
    /// </summary>
    private Vector3 BG_POS = new Vector3(0, 32, -580);
    private Vector3 BLACK_HOLE_POS = new Vector3(0, 31.262f, -21.754f);

    private Vector3 LAST_CAMERA_POS = new Vector3(0, 30, 13.57281f);

    private Vector3 NAVI_POS = new Vector3(0, 22, 0);
    private Vector3 CAMERA_POS = new Vector3(0, 30, 40);

    /// <summary>
    /// m_is_local selects aeSoundManager's voice player; otherwise AppAssetSoundManager plays a
    /// voice the constructor has queued for download.
    /// </summary>
    public struct VoiceData
    {
        public bool m_is_local;
        public string m_name;
    }

    /// <summary>
    /// Motion type to clip name; CreateNavi downloads every entry, plus a "_FACE" clip for Start,
    /// BlackHole, Throw and Idling only, the same four types PlayMotion plays faces for.
    /// </summary>
    private Dictionary<eGachaMotionType, string> m_navi_motion;
    private AppTimeZoneModel m_navi_model;

    private AppBackGroundModel m_bg_model;

    private GameObject m_camera;
    private GameObject m_black_hole_object;

    /// <summary>
    /// Index shared by m_card_list and m_is_new_flags, so the two arrays must stay parallel and of
    /// equal length.
    /// </summary>
    private int m_card_index;
    private AppUserCard[] m_card_list;
    private bool[] m_is_new_flags;

    private bool m_is_free;

    private Dictionary<eGachaUIType, GameObject> m_ui_list;

    private Dictionary<AppSkillDataHelper.eReality, GameObject> m_card_prefab_list;

    private GameObject m_etc_object;

    private static System.Action s_action;

    private GameObject m_card_object;
    private Animation m_card_throw_effect_object;

    private Dictionary<eGachaVoiceType, List<VoiceData>> m_voice_list;
    /// <summary>
    /// Name of the last voice played, which PlayVoice avoids picking twice in a row.
    /// </summary>
    private string m_old_voice_name;

    /// <summary>
    /// Set by StartEffect and invoked once by EndEffect when the effect finishes.
    /// </summary>
    private EndGachaEffect m_gacha_end;

    public AppGachaEffect(bool is_free, string bg_name, AppUserCard[] card_list, bool[] is_new_flags, LoadComplete callback)
    {
        m_is_free = is_free;
        m_card_list = card_list;
        m_is_new_flags = is_new_flags;

        // Builds m_ui_list first; every later step and button handler reads it.
        UISetting();

        // The throw effect and card timeline objects are found by name, so the scene holding them
        // must already be loaded when the constructor runs.
        m_card_throw_effect_object = GameObject.Find(THROW_EFFECT_OBJECT_NAME).animation;

        // カードのオブジェクト取得
        m_card_prefab_list = new Dictionary<AppSkillDataHelper.eReality, GameObject>();
        // One card model prefab per rarity; PlayThrow indexes this by each card's rarity, so a
        // rarity outside N, R and SR would throw a KeyNotFoundException there.
        m_card_prefab_list.Add(AppSkillDataHelper.eReality.N, aeResource.Load<GameObject>("Dummy_Resources/Gacha/GACHA_MOD_CARD0"));
        m_card_prefab_list.Add(AppSkillDataHelper.eReality.R, aeResource.Load<GameObject>("Dummy_Resources/Gacha/GACHA_MOD_CARD1"));
        m_card_prefab_list.Add(AppSkillDataHelper.eReality.SR, aeResource.Load<GameObject>("Dummy_Resources/Gacha/GACHA_MOD_CARD2"));

        m_card_object = GameObject.Find(CARD_TIME_LINE_NAME);

        // モーション初期化
        m_navi_motion = new Dictionary<eGachaMotionType, string>();
        m_navi_motion.Add(eGachaMotionType.Start, "N0_MOT_507");
        m_navi_motion.Add(eGachaMotionType.BlackHole, "N0_MOT_508");
        m_navi_motion.Add(eGachaMotionType.CameraMove, "N0_MOT_509");
        m_navi_motion.Add(eGachaMotionType.Normal, "N0_MOT_510");
        m_navi_motion.Add(eGachaMotionType.Rare, "N0_MOT_511");
        m_navi_motion.Add(eGachaMotionType.SuperRare, "N0_MOT_512");
        m_navi_motion.Add(eGachaMotionType.Throw, "N0_MOT_514");
        m_navi_motion.Add(eGachaMotionType.Idling, "N0_MOT_515");
        m_navi_motion.Add(eGachaMotionType.DefaultIdling, "N0_MOT_0");

        AppGachaEffectSceneSetting setting = GameObject.Find("AppGachaEffectSceneSetting").GetComponent<AppGachaEffectSceneSetting>();

        m_voice_list = new Dictionary<eGachaVoiceType, List<VoiceData>>();
        // Groups voice entries by type in setting order; the same name listed twice is stored
        // twice and so is twice as likely to be picked.
        for (int i = 0; i < setting.VOICE_SETTING_LIST.Count; i++)
        {
            AppGachaEffectSceneSetting.GachaVoiceSetting voice_setting = setting.VOICE_SETTING_LIST[i];

            if (!m_voice_list.ContainsKey(voice_setting.TYPE))
            {
                m_voice_list.Add(voice_setting.TYPE, new List<VoiceData>());
            }

            VoiceData data = new VoiceData();
            data.m_is_local = voice_setting.IS_LOCAL;
            data.m_name = voice_setting.NAME;
            m_voice_list[voice_setting.TYPE].Add(data);

            if (!voice_setting.IS_LOCAL)
            {
                // Remote voices start downloading with no callback, and CallLoadWait does not wait
                // for them.
                AppSoundAsset.DownloadAndCacheSound(eSoundAssetType.Voice, voice_setting.NAME, null);
            }
        }
        m_old_voice_name = string.Empty;

        // ナビ生成
        m_navi_model = new AppTimeZoneModel();
        // The navigator is built by a coroutine, so it does not exist when the constructor
        // returns; IsLoaded reports when it does.
        aeCoroutine.Execution(CreateNavi());

        // 背景生成
        m_bg_model = new AppBackGroundModel();
        m_bg_model.CreateBG(bg_name, eTimeZone.DayTime, BG_POS, Vector3.zero);

        // カメラ生成
        m_camera = aeResource.Load<GameObject>(CAMERA_PATH, true);

        // The first child of the camera prefab is the moved node; the Skip handler later
        // repositions this same child.
        Transform node = m_camera.transform.GetChild(0);
        node.localPosition = CAMERA_POS;
        node.localEulerAngles = new Vector3(0, 180, 0);

        // The load callback fires only after CallLoadWait sees navigator, background and card
        // textures ready.
        aeCoroutine.Execution(CallLoadWait(callback));
    }

    private void UISetting()
    {
        // UI生成
        m_ui_list = new Dictionary<eGachaUIType, GameObject>();

        // Main is the whole item object; HideCard deactivates each of its direct children, which
        // includes the Next and Detail buttons parented to it below.
        AppItemTableComponent item = GameObject.Find(CARD_EFFECT_OBJECT_NAME).GetComponent<AppItemTableComponent>();

        // メインオブジェクト
        m_ui_list.Add(eGachaUIType.Main, item.gameObject);

        // カードオブジェクト
        m_ui_list.Add(eGachaUIType.Card, item.GetObjectFromKey(eGachaUIType.Card.ToString()));

        // フレーム
        m_ui_list.Add(eGachaUIType.Flame, item.GetObjectFromKey(eGachaUIType.Flame.ToString()));

        // ニューフラグオブジェクト
        m_ui_list.Add(eGachaUIType.New, item.GetObjectFromKey(eGachaUIType.New.ToString()));

        // ランクオブジェクト
        m_ui_list.Add(eGachaUIType.Rank, item.GetObjectFromKey(eGachaUIType.Rank.ToString()));

        // NEXTボタンオブジェクト
        m_ui_list.Add(eGachaUIType.NextButton, aeResource.Load<GameObject>(NEXT_UI_PATH, true));
        aeGameObject.AddChild(item.gameObject, m_ui_list[eGachaUIType.NextButton]);
        // トランスフォーム設定
        m_ui_list[eGachaUIType.NextButton].transform.localPosition = Vector3.zero;
        m_ui_list[eGachaUIType.NextButton].transform.localScale = Vector3.one;
        // ボタン登録
        m_ui_list[eGachaUIType.NextButton].GetComponent<AppItemTableComponent>().GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>().RegistrButtonActionEvent((aeUIButtonComponent button) =>
        {
            // Advances while cards remain: with 10 cards and m_card_index at 9, 9 + 1 < 10 is
            // false, so the tenth press ends the effect instead.
            if (m_card_index + 1 < m_card_list.Length)
            {
                m_card_index++;
                m_ui_list[eGachaUIType.NextButton].SetActive(false);
                PatternEffect();
            }
            else
            {
                EndEffect();
            }
        });
        // オフに設定
        m_ui_list[eGachaUIType.NextButton].SetActive(false);

        // スキップボタンオブジェクト
        m_ui_list.Add(eGachaUIType.SkipButton, aeResource.Load<GameObject>(SKIP_UI_PATH, true));
        // Skip is parented to Main's parent, not Main, so HideCard leaves it alone and only
        // explicit SetActive calls toggle it.
        aeGameObject.AddChild(item.transform.parent.gameObject, m_ui_list[eGachaUIType.SkipButton]);

        // トランスフォーム設定
        m_ui_list[eGachaUIType.SkipButton].transform.localPosition = Vector3.zero;
        m_ui_list[eGachaUIType.SkipButton].transform.localScale = Vector3.one;

        // ボタン登録
        m_ui_list[eGachaUIType.SkipButton].GetComponent<AppItemTableComponent>().
            GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>().RegistrButtonActionEvent((aeUIButtonComponent button) =>
        {
            // With a single card, Skip jumps to the final reveal state: idle motion, the card
            // loaded again, the Detail button shown when its animation ends, the black hole shown,
            // the camera animation stopped and the camera placed at LAST_CAMERA_POS. With several
            // cards it ends the whole effect.
            if (m_card_list.Length == 1)
            {
                m_navi_model.PlayIdling(m_navi_motion[eGachaMotionType.Idling]);
                m_navi_model.PlayFaceAnimation(m_navi_motion[eGachaMotionType.Idling] + "_FACE");

                AppCallbackAction.WaitAction(1, () =>
                {
                    HideCard();
                    SetCardData(
                        delegate
                        {
                            m_ui_list[eGachaUIType.DetailButton].SetActive(true);
                        }
                        );

                    m_ui_list[eGachaUIType.SkipButton].SetActive(false);

                    ShowBlackHole();
                    m_camera.animation.Stop();
                    m_camera.transform.GetChild(0).localPosition = LAST_CAMERA_POS;

                    if (m_etc_object != null)
                    {
                        m_etc_object.SetActive(false);
                    }
                });
            }
            else
            {
                EndEffect();
            }
        });
        // オフに設定
        m_ui_list[eGachaUIType.SkipButton].SetActive(false);

        // 詳細ボタンオブジェクト
        m_ui_list.Add(eGachaUIType.DetailButton, aeResource.Load<GameObject>(DETAIL_UI_PATH, true));
        aeGameObject.AddChild(item.gameObject, m_ui_list[eGachaUIType.DetailButton]);
        // トランスフォーム設定
        m_ui_list[eGachaUIType.DetailButton].transform.localPosition = Vector3.zero;
        m_ui_list[eGachaUIType.DetailButton].transform.localScale = Vector3.one;
        // ボタン登録
        AppItemTableComponent detail_item = m_ui_list[eGachaUIType.DetailButton].GetComponent<AppItemTableComponent>();
        detail_item.GetObjectFromKey("DetailButton").GetComponent<aeUIButtonComponent>().RegistrButtonActionEvent((aeUIButtonComponent button) =>
        {
			// Opens the detail window for the current card and hides the Detail button; the close
			// callback shows it again.
			AppCardDetailsWindow.GetInstance().Show(m_card_list[m_card_index], () => { m_ui_list[eGachaUIType.DetailButton].SetActive(true); }, false);
            m_ui_list[eGachaUIType.DetailButton].SetActive(false);
        });
        detail_item.GetObjectFromKey("OKButton").GetComponent<aeUIButtonComponent>().RegistrButtonActionEvent((aeUIButtonComponent button) =>
        {
            // Copies the protected flag from the drawn card onto the manager's card with the same
            // ID, when the manager has one, before ending.
            AppUserCard card = AppUserCardManager.GetInstance().GetCardData(m_card_list[m_card_index].GetID());
            if (card != null)
            {
                card.SetProtected(m_card_list[m_card_index].GetProtected());
            }

            EndEffect();
        });
        // オフに設定
        m_ui_list[eGachaUIType.DetailButton].SetActive(false);
    }

    /// <summary>
    /// エフェクト開始
    /// </summary>
    public void StartEffect(EndGachaEffect callback)
    {
        m_gacha_end = callback;
        // Resets to the first card so the PatternEffect called at the end of PlayThrow shows card
        // 0.
        m_card_index = 0;

        // The start voice is timed independently of the motion chain below.
        AppCallbackAction.WaitAction(START_VOICE_TIME, () =>
        {
            PlayVoice(eGachaVoiceType.Start);
        });

        // Each step's completion callback starts the next: Start motion, black hole, BlackHole
        // motion, camera animation with the CameraMove motion, then PlayThrowEffect. The flight
        // and crash-in sounds are timed alongside CameraMove.
        PlayMotion(eGachaMotionType.Start, m_navi_motion[eGachaMotionType.DefaultIdling], false,
            delegate
            {
                ShowBlackHole();

                PlayMotion(eGachaMotionType.BlackHole, m_navi_motion[eGachaMotionType.DefaultIdling], false,
                    delegate
                    {
                        AppCameraAnimationHelper.PlayMayaAnimation(m_camera, "CAM_MOT_600", null);
                        PlayMotion(eGachaMotionType.CameraMove, m_navi_motion[eGachaMotionType.DefaultIdling], false,
                            delegate
                            {
                                PlayThrowEffect();
                            }
                        );

                        aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_flight);

                        AppCallbackAction.WaitAction(BLACKHOLE_IN_TIME, () => 
                        {
                            aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_crashin);
                        });
                    }
                );
            }
        );

        // CreateNavi leaves the navigator at alpha 0; it becomes visible only after this wait.
        AppCallbackAction.WaitAction(START_DRAW_WAIT_FRAME, () =>
        {
            m_navi_model.SetMaterialAlpha(1.0f);
        });

        // Skip is usable from the very start of the sequence.
        m_ui_list[eGachaUIType.SkipButton].SetActive(true);
    }

    public void PatternEffect()
    {
        HideCard();

        SetCardData(
            delegate
            {
                // Rarity is compared as an int against the enum values; a rarity outside the three
                // cases plays no voice and leaves Next and Detail hidden.
                switch(m_card_list[m_card_index].GetRarity())
                {
                    case (int)(AppSkillDataHelper.eReality.N):
                        PlayVoice(eGachaVoiceType.Normal);
                        PatternEndAction(eGachaMotionType.Normal.ToString());
                        break;

                    case (int)(AppSkillDataHelper.eReality.R):
                        PlayVoice(eGachaVoiceType.Rare);
                        PatternEndAction(eGachaMotionType.Rare.ToString());
                        break;

                    case (int)(AppSkillDataHelper.eReality.SR):
                        PlayVoice(eGachaVoiceType.SuperRare);
                        PatternEndAction(eGachaMotionType.Rare.ToString());
                        break;
                }
            }
        );
    }

    private void PatternEndAction(string type)
    {
        // A single card shows Detail, which holds the OK button, and removes Skip; several cards
        // show Next so the player steps through them.
        if (m_card_list.Length == 1)
        {
            m_ui_list[eGachaUIType.DetailButton].SetActive(true);
            m_ui_list[eGachaUIType.SkipButton].SetActive(false);
        }
        else
        {
            m_ui_list[eGachaUIType.NextButton].SetActive(true);
        }
    }

    private void EndEffect()
    {
        // Hides all of Main's children and all three buttons before the caller's callback runs.
        HideCard();

        m_ui_list[eGachaUIType.NextButton].SetActive(false);
        m_ui_list[eGachaUIType.SkipButton].SetActive(false);
        m_ui_list[eGachaUIType.DetailButton].SetActive(false);

        if (m_gacha_end != null)
        {
            m_gacha_end.Invoke();
        }
    }

    private void ShowBlackHole()
    {
        // The black hole is loaded once, from the free or paid path chosen by m_is_free, and
        // reactivated on later calls; its sound plays on every call.
        if (m_black_hole_object == null)
        {
            if (m_is_free)
            {
                m_black_hole_object = aeResource.Load<GameObject>(FREE_BLACKHOLE_PATH, true);
            }
            else
            {
                m_black_hole_object = aeResource.Load<GameObject>(TOLL_BLACKHOLE_PATH, true);
            }

            m_black_hole_object.transform.localPosition = BLACK_HOLE_POS;
        }
        else
        {
            m_black_hole_object.SetActive(true);
        }

        aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_blackhole);
    }

    private void HideCard()
    {
        // Deactivates each direct child of Main, including the Next and Detail buttons parented
        // there.
        Transform node = m_ui_list[eGachaUIType.Main].transform;
        for (int i = 0; i < node.childCount; i++)
        {
            node.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void SetCardData(DownloadComplete complete)
    {
        AppUserCard card = m_card_list[m_card_index];

        // Captures the index now so the New flag set in the asynchronous load callback belongs to
        // the card that was requested, even if m_card_index changes first.
        int set_index = m_card_index;

        AppSkillDataHelper.eReality rare = (AppSkillDataHelper.eReality)(card.GetRarity());

        AppCardAssetManager.GetInstance().StartLoadCallBackOnEnd(
            AppCardAssetManager.eCardSize.Full, card.GetResourceID(),
            (Texture tex, AppCardAssetManager.eCardSize size, int id) =>
            {
                // Once the texture arrives, the 3D card models from PlayThrow are cleared so only
                // the 2D card shows.
                DeleteCardObject();

                UITexture texture = m_ui_list[eGachaUIType.Card].GetComponent<UITexture>();
                // A null texture leaves the previous card's texture in place.
                if (tex != null)
                {
                    texture.mainTexture = tex;
                }

                // ランクオブジェクト設定
                AppItemTableComponent item = m_ui_list[eGachaUIType.Rank].GetComponent<AppItemTableComponent>();
                // All three rank objects are switched off, then the switch turns on only the one
                // matching the rarity.
                item.GetObjectFromKey("Normal").SetActive(false);
                item.GetObjectFromKey("Rare").SetActive(false);
                item.GetObjectFromKey("SuperRare").SetActive(false);

                switch (rare)
                {
                    case AppSkillDataHelper.eReality.N:
                        m_ui_list[eGachaUIType.Flame].GetComponent<UISprite>().spriteName = "Flame_N";
                        item.GetObjectFromKey("Normal").SetActive(true);
                        break;

                    case AppSkillDataHelper.eReality.R:
                        m_ui_list[eGachaUIType.Flame].GetComponent<UISprite>().spriteName = "Flame_R";
                        item.GetObjectFromKey("Rare").SetActive(true);
                        break;

                    case AppSkillDataHelper.eReality.SR:
                        m_ui_list[eGachaUIType.Flame].GetComponent<UISprite>().spriteName = "Flame_SR";
                        item.GetObjectFromKey("SuperRare").SetActive(true);
                        break;
                }

                // ニューフラグ設定
                m_ui_list[eGachaUIType.New].SetActive(m_is_new_flags[set_index]);

                // The animation name is the prefix plus the rarity's enum name, e.g.
                // "UIA_GachaEffectUI_SR"; complete runs when it finishes.
                AppAnimation.Play(m_ui_list[eGachaUIType.Main].animation, CARD_EFFECT_NAME + rare.ToString(),
                    delegate
                    {
                        if (complete != null)
                        {
                            complete.Invoke();
                        }
                    }
                );

                aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_cardexpansion);
            }
        );
    }

    private void DeleteCardObject()
    {
        // Removes each slot's children but keeps the slots, which PlayThrow refills.
        Transform target_obj = GetCardObjectTarget();

        for (int i = 0; i < target_obj.childCount; i++)
        {
            foreach (GameObject obj in aeGameObject.GetChildObejcts(target_obj.GetChild(i).gameObject))
            {
                aeGameObject.Delete(obj);
            }
        }
    }

    /// <summary>
    /// Returns the highest raw int rarity, so the result depends on the enum's numeric order:
    /// rarities 0, 2 and 1 give 2. An empty list gives the value 0.
    /// </summary>
    private AppSkillDataHelper.eReality GetMaxReality()
    {
        int reality = 0;

        for (int i = 0; i < m_card_list.Length; i++)
        {
            int rare = m_card_list[i].GetRarity();
            if (reality < rare)
            {
                reality = rare;
            }
        }

        return (AppSkillDataHelper.eReality)(reality);
    }

    private void PlayVoice(eGachaVoiceType type)
    {
        if (!m_voice_list.ContainsKey(type))
        {
            return;
        }

        // かぶらないリストを設定
        List<VoiceData> random_voice = new List<VoiceData>();
        for (int i = 0; i < m_voice_list[type].Count; i++)
        {
            if (m_voice_list[type][i].m_name != m_old_voice_name)
            {
                random_voice.Add(m_voice_list[type][i]);
            }
        }

        if (random_voice.Count == 0)
        {
            random_voice.AddRange(m_voice_list[type]);
        }

        // ランダムで取得
        int index = UnityEngine.Random.Range(0, random_voice.Count);
        VoiceData data = random_voice[index];

        if (data.m_is_local)
        {
            aeSoundManager.GetVoice().Play(data.m_name);
        }
        else
        {
            AppAssetSoundManager.GetVoice().Play(data.m_name);
        }

        m_old_voice_name = data.m_name;
    }

    /// <summary>
    /// Replaces the cards and rewinds to the first; m_is_new_flags is not replaced, so the new list
    /// must still be parallel to the flags given to the constructor.
    /// </summary>
    public void SetCardList(AppUserCard[] card_list)
    {
        m_card_list = card_list;
        m_card_index = 0;
    }

    public void PlayThrowEffect()
    {
        PlayVoice(eGachaVoiceType.Search);

        // ガラクタオブジェクトを生成
        if (m_etc_object == null)
        {
            m_etc_object = aeResource.Load<GameObject>(JUNK_OBJECT_PATH, true);
        }

        m_etc_object.SetActive(true);

        // The highest rarity in the draw picks both the navigator motion and the difference
        // animation; PlayThrow runs when the motion ends. A rarity outside the three cases plays
        // neither, and PlayThrow is never reached.
        switch (GetMaxReality())
        {
            case AppSkillDataHelper.eReality.N:
                PlayMotion(eGachaMotionType.Normal, m_navi_motion[eGachaMotionType.DefaultIdling], false, new MotionCallback(PlayThrow));
                AppAnimation.Play(m_card_throw_effect_object, "UIA_GachaDiff_N", null);
                break;

            case AppSkillDataHelper.eReality.R:
                PlayMotion(eGachaMotionType.Rare, m_navi_motion[eGachaMotionType.DefaultIdling], false, new MotionCallback(PlayThrow));
                AppAnimation.Play(m_card_throw_effect_object, "UIA_GachaDiff_R", null);
                break;

            case AppSkillDataHelper.eReality.SR:
                PlayMotion(eGachaMotionType.SuperRare, m_navi_motion[eGachaMotionType.DefaultIdling], false, new MotionCallback(PlayThrow));
                AppAnimation.Play(m_card_throw_effect_object, "UIA_GachaDiff_S", null);
                break;
        }
    }

    private void PlayThrow()
    {
        PlayVoice(eGachaVoiceType.Throw);

        Transform target_obj = GetCardObjectTarget();

        // Each slot i is emptied; only slots with a matching card get a new model, so with 10
        // slots and 3 cards, slots 3 to 9 stay empty.
        for (int i = 0; i < target_obj.childCount; i++)
        {
            // 他の消す
            foreach (GameObject obj2 in aeGameObject.GetChildObejcts(target_obj.GetChild(i).gameObject))
            {
                aeGameObject.Delete(obj2);
            }

            // True when i is at or past the end of the card list.
            if (m_card_list.Length < (i + 1))
            {
                continue;
            }

            // 必要なものを生成
            AppSkillDataHelper.eReality current_rare = (AppSkillDataHelper.eReality)m_card_list[i].GetRarity();
            Transform obj = aeGameObject.Copy<GameObject>(m_card_prefab_list[current_rare]).transform;
            // Setting parent keeps the world position, so the local transform is reset afterwards
            // to sit exactly in the slot.
            obj.parent = target_obj.GetChild(i);
            obj.localPosition = Vector3.zero;
            obj.localEulerAngles = Vector3.zero;
            obj.localScale = Vector3.one;
        }

        if (m_card_list.Length == 1)
        {
            // PlayQueued starts the card animation after any animation already playing on the slot
            // parent.
            target_obj.animation.PlayQueued("GACHA_MOT_CARD_0");
            aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_getcard);
        }
        else
        {
            target_obj.animation.PlayQueued("GACHA_MOT_CARD_1");
            aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gacha_getcards);
        }

        AppCameraAnimationHelper.PlayMayaAnimation(m_camera, "CAM_MOT_601", null);

        // After the throw motion the navigator switches to idling, and PatternEffect reveals the
        // card at m_card_index.
        PlayMotion(eGachaMotionType.Throw, m_navi_motion[eGachaMotionType.Idling], false,
            delegate
            {
                m_navi_model.PlayIdling(m_navi_motion[eGachaMotionType.Idling]);
                m_navi_model.PlayFaceAnimation(m_navi_motion[eGachaMotionType.Idling] + "_FACE");

                PatternEffect();
            }
        );

        if (m_etc_object != null)
        {
            m_etc_object.SetActive(false);
        }
    }

    private Transform GetCardObjectTarget()
    {
        // Single and multi draws use different slot sets; DeleteCardObject and PlayThrow both go
        // through this method, so they always work on the same slots.
        if (m_card_list.Length == 1)
        {
            return m_card_object.GetComponent<AppItemTableComponent>().GetObjectFromKey("Single").transform;
        }
        else
        {
            return m_card_object.GetComponent<AppItemTableComponent>().GetObjectFromKey("Multi").transform;
        }
    }

    private void PlayMotion(eGachaMotionType type, string next_idling, bool is_play_idling, MotionCallback callback)
    {
        // Without a navigator model nothing plays and the callback is never invoked, which halts
        // any motion chain waiting on it.
        if (!m_navi_model.IsCreateFaceAnimationModel())
        {
            return;
        }

        if (type == eGachaMotionType.Start ||
            type == eGachaMotionType.BlackHole ||
            type == eGachaMotionType.Throw ||
            type == eGachaMotionType.Idling)
        {
            m_navi_model.PlayFaceAnimation(m_navi_motion[type] + "_FACE");
        }


        // Picks between the two PlayReaction overloads; every call in this class passes false.
        if (!is_play_idling)
        {
            m_navi_model.PlayReaction(m_navi_motion[type], next_idling, false, 1.0f, 0.0f, 0.0f,
                (AppMotionController instance) =>
                {
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                }
            );
        }
        else
        {
            m_navi_model.PlayReaction(m_navi_motion[type], next_idling, 
                (AppMotionController instance) =>
                {
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                }
            );
        }
    }

    /// <summary>
    /// ナビ生成
    /// </summary>
    private IEnumerator CreateNavi()
    {
        // Queues body clips for every motion, face clips for the four face types, and the model.
        List<long> download_list = new List<long>();

        foreach (KeyValuePair<eGachaMotionType, string> pair in m_navi_motion)
        {
            download_list.Add(AppAnimationAsset.DownloadAndCacheAnimation(eAnimationAssetType.Body, "Etc", pair.Value));

            if (pair.Key == eGachaMotionType.Start ||
                pair.Key == eGachaMotionType.BlackHole ||
                pair.Key == eGachaMotionType.Throw ||
                pair.Key == eGachaMotionType.Idling)
            {
                download_list.Add(AppAnimationAsset.DownloadAndCacheAnimation(eAnimationAssetType.Face, "Etc", pair.Value + "_FACE"));
            }
        }

        download_list.Add(AppModelAsset.DownloadAndCacheModel(eModelAssetType.Etc, NAVI_MODEL));

        // Waits for the asset bundle manager as a whole, so any other queued downloads also delay
        // the navigator.
        while (AppAssetBundleManager.IsRun())
        {
            yield return null;
        }

        AppModelAssetData navi_model = AppModelAsset.GetModel(eModelAssetType.Etc, NAVI_MODEL);
        // The model starts on the default idle clip; its setup runs in the creation callback,
        // including alpha 0, which StartEffect later raises to 1.
        m_navi_model.CreateFaceAnimationModel(navi_model.PREFAB, "Etc", m_navi_motion[eGachaMotionType.DefaultIdling],
            (AppAnimationModel a) =>
            {
                AppAssetPrefabSetting.PrefabSetting(navi_model.SETTING_TEXT, m_navi_model.GetGameObject(), navi_model.FACE_TEXTURES);
                m_navi_model.SetFaceController();
                m_navi_model.SetWorldPosition(NAVI_POS);
                m_navi_model.SetMaterialAlpha(0.0f);
            }
        );
    }

    /// <summary>
    /// 読み込み待ちコールバック
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    private IEnumerator CallLoadWait(LoadComplete callback)
    {
        // Card textures are requested only after navigator and background are ready, then the card
        // asset manager is polled until all of its loads end.
        while (!IsLoaded())
        {
            yield return null;
        }

        // 事前にロードしておく
        for (int i = 0; i < m_card_list.Length; i++)
        {
            AppCardAssetManager.GetInstance().StartLoad(m_card_list[i].GetResourceID(), AppCardAssetManager.eCardSize.Full);
        }

        while (!AppCardAssetManager.GetInstance().IsLoadEnd())
        {
            yield return null;
        }

        // コールバック呼び出し
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// ロードが完了したかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsLoaded()
    {
        // Does not cover the remote voices or card textures; CallLoadWait checks the textures
        // separately.
        return m_navi_model.IsCreateFaceAnimationModel() && m_bg_model.IsCreate();
    }

    private List<AppUserCard> GetOldList()
    {
        // Returns the user's cards minus any whose ID matches a drawn card; the removals happen in
        // a second pass so the list is not changed while it is scanned.
        List<AppUserCard> card_list = new List<AppUserCard>(AppUserCardManager.GetInstance().GetCardList().ToArray());
        List<AppUserCard> delete_list = new List<AppUserCard>();

        for (int i = 0; i < card_list.Count; i++)
        {
            for (int j = 0; j < m_card_list.Length; j++)
            {
                if (card_list[i].GetID() == m_card_list[j].GetID())
                {
                    delete_list.Add(card_list[i]);
                }
            }
        }

        // A card matched twice is listed twice here; the second Remove finds nothing and changes
        // nothing.
        for (int i = 0; i < delete_list.Count; i++)
        {
            card_list.Remove(delete_list[i]);
        }

        return card_list;
    }
}
