/// <summary>
/// Registers a new splash scene instance with the scene manager during initialization.
/// </summary>
public class AppSplashSceneSetting : aeSceneSettingBase
{
	protected override void Initialize()
	{
		base.Initialize();
		AppSplashScene scene_class = new AppSplashScene();
		aeSceneManager.GetInstance().RegistSceneClass(scene_class);
	}
}
