/// <summary>
/// Registers an AppDeckEditScene instance with the scene manager after the base initialization
/// runs.
/// </summary>
public class AppDeckEditSceneSetting : aeSceneSettingBase
{
    public AppDeckEditSceneSetting()
    {

    }

    protected override void Initialize()
    {
        base.Initialize();
        AppDeckEditScene scene = new AppDeckEditScene();
        aeSceneManager.GetInstance().RegistSceneClass( scene );
    }
}
