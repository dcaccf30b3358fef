/*
 * Registers a new AppGachaScene instance with the scene manager during scene-setting
 * initialization.
 */
using UnityEngine;

public class AppGachaSceneSetting : aeSceneSettingBase
{
	protected override void Initialize()
   	{
   		base.Initialize();

   		//シーンを登録
        AppGachaScene scene = new AppGachaScene();
   		aeSceneManager.GetInstance().RegistSceneClass(scene);
   	}
}
