/*
 * Registers a new AppCardSynthesisSelectScene instance with the scene manager when this setting
 * initializes, after the base initialization.
 */
using UnityEngine;

//==============================================================================
/**
 @file    AppCardSynthesisSelectSceneSetting.cs
 */
//==============================================================================
//==============================================================================
/**
 @brief生産リストのシーン設定
 */
//==============================================================================
public class AppCardSynthesisSelectSceneSetting : aeSceneSettingBase
{
    //==========================================================================
    /**
     @brief 初期化
     */
    protected override void Initialize()
    {
        base.Initialize();

        // Sceneの登録
        AppCardSynthesisSelectScene scene = new AppCardSynthesisSelectScene();
        // Only one instance is created here; the scene manager holds it from this point on.
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
}
