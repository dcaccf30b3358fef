/*
 * Runs the synthesis card selection screen. The list mode, base card or material cards, sits in a
 * static field that is set through SetListType and read by the list creator and UI helper while
 * they set up. Execution waits for the helper to load, applies its settings, opens the scene
 * transition and then idles in InputWait while the helper handles input and scene changes. On
 * leaving, card material loading and asset bundle requests are cleared.
 */
using UnityEngine;

//==============================================================================
/**
 @file    AppCardSynthesisSelectScene.cs
 @brief   このスクリプトは合成カード選択を管理します。
 */
//==============================================================================
//==============================================================================
/**
 @brief 合成カードを選択するシーン
 */
//==============================================================================
public class AppCardSynthesisSelectScene : aeSceneBase
{
    //==========================================================================
    /**
     @brief リスト種別
     */
    //==========================================================================
    public enum eListType
    {
        /// < ベースカード選択
        BaseCard = 0,

        /// < 素材カード選択
        MaterialCard = 1,
    }


    //==========================================================================
    /**
     @brief シーンの状態
     */
    //==========================================================================
    private enum eSceneStatus
    {
        /// < 読み込み待ち
        LoadWait = 0,

        /// < 戻るのにタッチ待
        InputWait,

        /// < 終了
        End
    }

    //==========================================================================
    /**
     @name 傳んフ
     @{
     */
    //==========================================================================
    /// < リストの種類
    private static AppCardSynthesisSelectScene.eListType m_list_type;

    /// < シーンのヘルパー
    private AppUICardSynthesisSelectHelper m_helper;

    /// < シーンの状態
    private AppCardSynthesisSelectScene.eSceneStatus m_status;
  
    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @brief リストの種別を取得する
     */
    public static AppCardSynthesisSelectScene.eListType GetListType()
    {
        return m_list_type;
    }

    //==========================================================================
    /**
     @brief リストの種別を設定する
     */
    public static void SetListType(AppCardSynthesisSelectScene.eListType list_type)
    {
        // Static, so the mode persists across scene instances until it is set again.
        m_list_type = list_type;
    }

    //==========================================================================
    /**
     @brief 開始
     */
    public override void StartExecution()
    {
        base.StartExecution();

        m_helper = new AppUICardSynthesisSelectHelper();
        // Execution starts polling the new helper from the next frame.
        m_status = eSceneStatus.LoadWait;
    }

    //==========================================================================
    /**
     @brief 実行
     */
    public override void Execution()
    {
        base.Execution();

        switch (m_status)
        {
            case AppCardSynthesisSelectScene.eSceneStatus.LoadWait:
                this.LoadWait();
                break;
            case AppCardSynthesisSelectScene.eSceneStatus.InputWait:
                break;
            default:
                break;
        }
    }

    //==========================================================================
    /**
     @brief Load
     */
    private void LoadWait()
    {
        if (m_helper.HasLoaded())
        {
            // Button handlers and layout are applied before the open effect starts.
            m_helper.InitializeSetting();
            aeSceneManager.GetInstance().OpenSceneCahngeEffect();

            // The status changes at once, so the setup and the open effect run only once.
            m_status = eSceneStatus.InputWait;
        }
    }

    //==========================================================================
    /**
     @brief お掃除
     */
    public override void EndExecution()
    {
        base.EndExecution();

        // 各配布リソースを開放する
        AppCardMaterialManager.GetInstance().ClearLoading();
        // Clears pending card material loads and asset bundle requests after the base end
        // processing.
        AppAssetBundleManager.ResetRequest();
  }


}
