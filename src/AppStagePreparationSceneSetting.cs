/// <summary>
/// Registers a new stage preparation scene instance with the scene manager when initialized.
/// </summary>
public class AppStagePreparationSceneSetting : aeSceneSettingBase
{
	protected override void Initialize()
	{
		base.Initialize();
		AppStagePreparationScene scene_class = new AppStagePreparationScene();
		aeSceneManager.GetInstance().RegistSceneClass(scene_class);
	}
}
