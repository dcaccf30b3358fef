/*
 * Runs the gallery card collection scene as a small state machine. StartExecution creates the UI
 * helper and enters LoadWait, and each Execution call checks whether the helper has loaded. Once
 * it has, the scene-change effect opens and the state moves to SelectWait, where nothing more
 * happens here.
 */
using UnityEngine;

public class AppGalleryCardCollectionScene : aeSceneBase
{
    private enum eSceneStatus
    {
        LoadWait,
        SelectWait,
        End
    }

    private eSceneStatus m_status;
    private AppUIGalleryCardCollectionSceneHelper m_helper;

    public override void StartExecution()
    {
        base.StartExecution();
        m_status = eSceneStatus.LoadWait;
        m_helper = new AppUIGalleryCardCollectionSceneHelper();
    }

    public override void Execution()
    {
        base.Execution();

        switch (m_status)
        {
            case eSceneStatus.LoadWait:
                LoadWait();
                break;
            case eSceneStatus.SelectWait:
                break;
            case eSceneStatus.End:
                break;
        }
    }

    private void LoadWait()
    {
        if (m_helper.HasLoaded())
        {
            aeSceneManager.GetInstance().OpenSceneCahngeEffect();
            m_status = eSceneStatus.SelectWait;
        }
    }

    public override void EndExecution()
    {
        base.EndExecution();
        // On leaving the scene, pending card material loads are cleared and asset bundle requests
        // are reset.
        AppCardMaterialManager.GetInstance().ClearLoading();
        AppAssetBundleManager.ResetRequest();
    }
}
