/*
 * Registers a new card-sell top scene with the scene manager during initialization.
 */
using UnityEngine;

public class AppCardSellTopSceneSetting : aeSceneSettingBase {
	protected override void Initialize()
	{
		base.Initialize();
		AppCardSellTopScene scene = new AppCardSellTopScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}
}
