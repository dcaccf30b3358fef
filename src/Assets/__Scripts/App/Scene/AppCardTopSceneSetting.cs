/*
 * Registers a new AppCardTopScene with the scene manager when the scene setting initializes.
 */
using UnityEngine;

public class AppCardTopSceneSetting : aeSceneSettingBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        AppCardTopScene scene = new AppCardTopScene();
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
}
