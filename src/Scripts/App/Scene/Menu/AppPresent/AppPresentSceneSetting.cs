/*
 * Scene setting that, during initialization, creates the present scene and registers it with the
 * scene manager.
 */
using UnityEngine;

public class AppPresentSceneSetting : aeSceneSettingBase {
	
	public AppPresentSceneSetting (){
	}
	
	//! 初期化
	protected override void Initialize(){
		base.Initialize();
		
		AppPresentScene	scene	= new AppPresentScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}
}
