/*
 * Registers a new information scene with the scene manager when this setting is initialized.
 */
using UnityEngine;

public class AppInfomationSceneSetting : aeSceneSettingBase
{

	/// <summary>
	/// Constructor
	/// </summary>
	public AppInfomationSceneSetting()
	{

	}
	
	protected override void Initialize()
	{
		base.Initialize();

		AppInfomationScene pScene = new AppInfomationScene();
		
		aeSceneManager.GetInstance().RegistSceneClass( pScene );
	}
}
