/*
 * Registers a new shop scene instance with the scene manager during scene setup.
 */
using UnityEngine;

public class AppShopSceneSetting : aeSceneSettingBase {

	protected override void Initialize()
	{
		base.Initialize();

		//シーンの登録
		AppShopScene scene = new AppShopScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}

}
