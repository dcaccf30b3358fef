/// <summary>
/// Registers a new AppCardSellSelectScene with the scene manager when this setting is initialized,
/// after the base initialization.
/// </summary>
public class AppCardSellSelectSceneSetting : aeSceneSettingBase
{
    #region methods
    #region オーバーライド
    protected override void Initialize()
    {
        base.Initialize();

        AppCardSellSelectScene scene = new AppCardSellSelectScene();
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
    #endregion
    #endregion
}
