/*
 * Registers a new AppCardSynthesisTopScene with the scene manager when the scene setting
 * initializes.
 */
using UnityEngine;

public class AppCardSynthesisTopSceneSetting : aeSceneSettingBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        AppCardSynthesisTopScene scene = new AppCardSynthesisTopScene();

        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
}
