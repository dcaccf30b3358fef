/*
 * Plays the card synthesis result screen. Static setters, called before the scene starts, record
 * the base card's ID, level, level cap, experience gauge, weapon status and the great-success and
 * limit-break flags, and StartExecution reads the updated card back by the same ID. Execution then
 * steps a state machine: it waits for the UI helper to load, opens the scene transition, hands the
 * before and after values to the production, runs it, waits for it to finish and shows the back
 * button. A screen-sized skip button can cut the production short and jump straight to the back
 * button. Dispose drops the shared card and status and clears the flags.
 */
using UnityEngine;

//==============================================================================
/**
 @file    AppCardSynthesisResultScene.cs
 */
//==============================================================================
public class AppCardSynthesisResultScene : aeSceneBase
{
    //==========================================================================
    /**
     @name Define
     @{
     */
    //==========================================================================
    /**
     @brief コールバック引数なしdelegate
     */
    public delegate void OnBackButtonDelegate();

    //==========================================================================
    /**
     @brief フラグ
     */
    //==========================================================================
    protected enum eFlag
    {
        /// < ブレイクカードである
        LimitBreak = 0,

        /// < グレートサクセスである
        GreatSucsess = 1
    }

    //==========================================================================
    /**
     @brief sceneの状態
     */
    //==========================================================================
    protected enum eSceneStatus
    {
        /// < 読み込み待ち
        LoadWait = 0,

        /// < 素材のカード表示待ち
        ShowMaterialsWait = 1,

        /// < 演出完了待ち
        ResultWait = 2,

        /// < 入力開始
        InputAction = 3,

        /// < 入力待ち
        InputWait = 4,

        ///< 画面を開閉待ち
        OpenWait = 5
    }

    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @name 傳んフ
     @{
     */
    //==========================================================================
    /// < 演出開始までの時間
    protected const float       LIST_SHOW_TIME         = 0.0f;    // テストで即演出

    /// <summary>
    /// Only the base card's ID is kept, so the after values come from a fresh lookup of the card
    /// once synthesis has changed it.
    /// </summary>
    protected static int m_base_card_id;

    /// <summary>
    /// Weapon status from before synthesis; the production receives it together with the new card's
    /// master data.
    /// </summary>
    protected static AppWeaponParameter m_previous_status;

    /// < 新しいカード
    protected static AppUserCard m_new_card;

    /// < シーンの状態
    protected AppCardSynthesisResultScene.eSceneStatus m_scene_status;

    /// <summary>
    /// Loads the result objects and owns the back and skip buttons; its callbacks lead back into
    /// this scene's OnBackButton and OnSkipButton.
    /// </summary>
    protected AppUICardSynthesisResultHelper m_helper;

    /// <summary>
    /// Built in StartExecution but only filled in OnSceneOpenEnd, once the helper's objects exist.
    /// </summary>
    protected AppCardSynthesisProduction m_production;

    /// < シーンが動いている経過時間
    protected float m_show_timer;

    /// <summary>
    /// Level, level cap and gauge from before synthesis, set by SetPreviousCard; they pair with the
    /// after values below and all six go to the production.
    /// </summary>
    protected static int m_previous_level;

    protected static int m_previous_max_level;

    protected static float m_previous_progress;

    /// <summary>
    /// After-synthesis values, filled by CreateNewCardData when the scene starts.
    /// </summary>
    protected static int m_after_level;

    protected static int m_after_max_level;

    protected static float m_after_progress;

    /// < シーン用フラグ
    protected static aeFlag m_flag = new aeFlag();

    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @brief 保持しているキャラクターカードの設定
     */
    public static void SetPreviousCard(AppUserCard base_card, AppWeaponParameter previous_status)
    {
        m_base_card_id = base_card.GetID();
        m_previous_max_level = base_card.GetLevelMax();
        m_previous_level = base_card.GetLevel();
        // The gauge is taken before synthesis so the production can move it from this value to
        // m_after_progress.
        m_previous_progress = AppDeckHelper.GetExpGaugeValue(base_card);
        m_previous_status = previous_status;
    }

    //==========================================================================
    /**
     @brief 新データの生成
     */
    protected void CreateNewCardData()
    {
        // Looks the card up by the stored ID, so SetPreviousCard must have run first; the level,
        // cap and gauge read here are the targets the production moves toward.
        m_new_card = AppUserCardManager.GetInstance().GetCardData(m_base_card_id);
        m_after_max_level = m_new_card.GetLevelMax();
        m_after_level = m_new_card.GetLevel();
        m_after_progress = AppDeckHelper.GetExpGaugeValue(m_new_card);
    }

    //==========================================================================
    /**
     @brief 新データの取得
     */
    public static AppUserCard GetNewCard()
    {
        // Static so the helper can read the new card while it loads; it returns null after
        // Dispose.
        return m_new_card;
    }

    //==========================================================================
    /**
     @brief シーンの初期化
     */
    public override void StartExecution()
    {
        base.StartExecution();

        m_scene_status = eSceneStatus.LoadWait;
        
        // The new card data is built before the helper is created, so it is ready whenever the
        // helper's loading reads GetNewCard.
        this.CreateNewCardData();
        
        m_helper = new AppUICardSynthesisResultHelper();
        m_helper.SetOnBackButton(OnBackButton);
        m_production = new AppCardSynthesisProduction();
        m_helper.SetOnSkipButton(OnSkipButton);
    }

    //==========================================================================
    /**
     @brief シーンの実行ループ
     */
    public override void Execution()
    {
        base.Execution();
        // OpenWait has no case, so the loop idles until the transition calls OnSceneOpenEnd;
        // InputWait idles until the scene is left.
        switch (m_scene_status)
        {
            case AppCardSynthesisResultScene.eSceneStatus.LoadWait:
                this.LoadWait();
                break;
            case AppCardSynthesisResultScene.eSceneStatus.ShowMaterialsWait:
                this.ShowMaterialsWait();
                break;
            case AppCardSynthesisResultScene.eSceneStatus.ResultWait:
                this.ResultWait();
                break;
            case AppCardSynthesisResultScene.eSceneStatus.InputAction:
                this.InputAction();
                break;
            case AppCardSynthesisResultScene.eSceneStatus.InputWait:
                break;
            default:
                break;
        }
    }

    //==========================================================================
    /**
     @brief 読み込み待ち
     */
    protected void LoadWait()
    {
        if (m_helper.HasLoaded())
        {
            // The status leaves LoadWait before the effect starts, so later frames do not request
            // the open effect again.
            m_scene_status = eSceneStatus.OpenWait;
            aeSceneManager.GetInstance().OpenSceneCahngeEffect(OnSceneOpenEnd);
        }
    }

    //==========================================================================
    /**
     @brief 画面を開く終了
     */
    private void OnSceneOpenEnd()
    {
        // Runs when the open effect ends: the production gets the base card's local position, the
        // material card objects, the effect and status objects and the base card animation.
        m_production.Create(m_helper.GetBaseCardObject().transform.localPosition,
                m_helper.GetMaterialCardObjects(),
                m_helper.GetEffectObject(),
                m_helper.GetNewStatusObject(),
                m_helper.GetBaseCardAnimation());
        // These flags reflect any SetGreatSucsess or SetLimitBreak calls made before the scene
        // opened.
        m_production.SetProductionState(
            m_flag.IsOn((int) eFlag.GreatSucsess),
            m_flag.IsOn((int) eFlag.LimitBreak),
            m_previous_status,
            m_new_card.GetMasterCard(),
            m_previous_progress, 
            m_after_progress,
            m_previous_level,
            m_after_level,
            m_previous_max_level,
            m_after_max_level);

        // The skip button appears only now, after the production has been given everything it
        // needs.
        m_helper.CreateSkipButton();
        m_scene_status = AppCardSynthesisResultScene.eSceneStatus.ShowMaterialsWait;
        // The timer starts at zero, so the first frame with a positive delta drives it negative
        // and starts the production.
        m_show_timer = 0.0f;
    }

    //==========================================================================
    /**
     @brief グレートサクセスのカードを設定
     */
    public static void SetGreatSucsess()
    {
        // Flags are static and stay on across frames until Dispose clears them.
        m_flag.On((int) eFlag.GreatSucsess);
    }

    //==========================================================================
    /**
     @brief リミットブレイクカードを設定
     */
    public static void SetLimitBreak()
    {
        m_flag.On((int) eFlag.LimitBreak);
    }

    //==========================================================================
    /**
     @brief 素材のカード表示待ち
     */
    protected void ShowMaterialsWait()
    {
        m_show_timer -= aeUnityEngine.aeTime.GetDeltaTime();
        if (m_show_timer < 0.0f)
        {
            m_scene_status = eSceneStatus.ResultWait;
            // The status changes before the production starts, so the production is started only
            // once.
            m_production.StartProduction();
        }
    }

    //==========================================================================
    /**
     @brief 演出完了を待つ
     */
    protected void ResultWait()
    {
        // Polled every frame; once the production stops, the next frame enters InputAction.
        if (m_production.IsPlaying() == false)
        {
            m_scene_status = AppCardSynthesisResultScene.eSceneStatus.InputAction;
        }
    }

    //==========================================================================
    /**
     @brief 入力はじめ
     */
    protected void InputAction()
    {
        // Runs for a single frame: it moves to InputWait and shows the back button, after which
        // Execution does nothing more.
        m_scene_status = AppCardSynthesisResultScene.eSceneStatus.InputWait;
        m_helper.ShowBackButton();
    }

    //==========================================================================
    /**
     @brief 戻る
     */
    protected void OnBackButton()
    {
        // Only clears the material list held by the shared synthesis helper; no scene change is
        // made here.
        AppCardSynthesisHelper.GetInstance().SetCardList(null);
    }

    //==========================================================================
    /**
     @brief スキップ
     */
    protected void OnSkipButton(aeUIButtonComponent button)
    {
        // The button is disabled against repeated taps, the production is stopped, and the
        // helper's Release deletes the material card objects and the skip button before the status
        // jumps to InputAction.
        button.SetButtonEnabled(false);
        m_production.StopProduction();
        m_helper.Release();
        m_scene_status = eSceneStatus.InputAction;
    }

    //==========================================================================
    /**
     @brief お掃除
     */
    public override void EndExecution()
    {
        base.EndExecution();
        // EndExecution hands all clean-up to Dispose.
        Dispose();
    }

    //==========================================================================
    /**
     @brief シーン終了
     */
    public override void Dispose()
    {
        base.Dispose();
        // Clearing the static card and flags keeps a later result scene from seeing this run's
        // outcome; the level and gauge values are not reset and are overwritten on the next run.
        m_helper = null;
        m_production = null;
        m_previous_status = null;
        m_new_card = null;
        m_flag.Clear();
    }
}
