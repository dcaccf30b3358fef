/*
 * Registers a new my page scene with the scene manager when this setting is initialized.
 */
using UnityEngine;

public class AppMyPageSceneSetting : aeSceneSettingBase
{

	/// <summary>
	/// Constructor
	/// </summary>
	public AppMyPageSceneSetting()
	{

	}
	
	protected override void Initialize()
	{
		base.Initialize();

		AppMyPageScene pScene = new AppMyPageScene();
		
		aeSceneManager.GetInstance().RegistSceneClass( pScene );
	}
}
