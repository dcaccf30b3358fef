public class AppTitleSceneSetting : aeSceneSettingBase
{
	protected override void Initialize()
	{
		base.Initialize();
		AppTitleScene scene_class = new AppTitleScene();
		// Registers a new AppTitleScene each time this setting initializes.
		aeSceneManager.GetInstance().RegistSceneClass(scene_class);
	}
}
