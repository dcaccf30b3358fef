/// <summary>
/// Registers a new AppGalleryCardCollectionScene with the scene manager when this setting
/// initializes.
/// </summary>
public class AppGalleryCardCollectionSceneSetting : aeSceneSettingBase
{
    protected override void Initialize()
    {
        base.Initialize();
        AppGalleryCardCollectionScene scene = new AppGalleryCardCollectionScene();
        aeSceneManager.GetInstance().RegistSceneClass(scene);
    }
}
