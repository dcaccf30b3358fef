/*
 * Registers a fresh AppEtcScene with the scene manager when the scene setting initializes.
 */
using UnityEngine;

public class AppEtcSceneSetting : aeSceneSettingBase {

// Use this for initialization
	protected override void Initialize()
	{
		base.Initialize();

		//シーンの登録
		AppEtcScene scene = new AppEtcScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}

}
