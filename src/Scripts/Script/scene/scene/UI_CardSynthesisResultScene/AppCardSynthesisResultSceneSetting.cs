/*
 * Registers a new AppCardSynthesisResultScene instance with the scene manager when this setting
 * initializes, after the base initialization.
 */
using UnityEngine;

//==============================================================================
/**
 @file    AppCardSynthesisResultSceneSetting.cs
 */
//==============================================================================
//==============================================================================
/**
 @brief生産結果画面のシーン設定
 */
//==============================================================================
public class AppCardSynthesisResultSceneSetting : aeSceneSettingBase
{
    //==========================================================================
    /**
     @brief 初期化
     */
    protected override void Initialize()
    {
        base.Initialize();

        // Sceneの登録
        AppCardSynthesisResultScene scene = new AppCardSynthesisResultScene();
        // Only one instance is created here; the scene manager holds it from this point on.
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
}
