/// <summary>
/// Registers a new AppCardSelectScene with the scene manager during initialization, after the base
/// initialization has run.
/// </summary>
public class AppCardSelectSceneSetting : aeSceneSettingBase
{
    #region methods
    #region オーバーライド
    protected override void Initialize()
    {
        base.Initialize();

        AppCardSelectScene scene = new AppCardSelectScene();
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
    #endregion
    #endregion
}
