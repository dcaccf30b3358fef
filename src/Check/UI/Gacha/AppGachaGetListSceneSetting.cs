/*
 * Registers a new AppGachaGetListScene with the scene manager during initialization.
 */
using UnityEngine;

public class AppGachaGetListSceneSetting : aeSceneSettingBase
{	
	protected override void Initialize()
	{
		base.Initialize();

		var scene = new AppGachaGetListScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}

}
