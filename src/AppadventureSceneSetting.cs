/// <summary>
/// Registers a new AppAdventureScene instance with the scene manager during initialization.
/// </summary>
public class AppadventureSceneSetting : aeSceneSettingBase
{
    protected override void Initialize()
    {
        base.Initialize();

        aeSceneManager.GetInstance().RegistSceneClass(new AppAdventureScene());
    }
}
