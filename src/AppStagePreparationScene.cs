/// <summary>
/// Drives the stage preparation screen as a small state machine switched in Execution. In LoadWait
/// it waits until the helper reports loaded, then runs its setup, opens the scene change effect and
/// idles. A start press disables header, footer and screen buttons; when the button animation ends
/// it sends the stage start request with itself as receiver and moves to StageStartWait. OnSuccess
/// changes to the scene named by the stage select helper, while OnError re-enables the screen. On
/// exit the stage's area becomes the active chapter.
/// </summary>
public class AppStagePreparationScene : aeSceneBase, AppStageRequestInterface
{
    private enum eSceneStatus
    {
        LoadWait,
        StagePreparationWaiot,
        StageStartWait,
        End
    }

    public delegate void OnStageStartSuccessDelegate();

    public delegate void OnStageStartErrorDelegate(string error);

    public delegate void OnStartButtonDelegate();

    private AppStagePreparationHelper m_stage_Setting_helper;

    private AppStagePreparationScene.eSceneStatus m_status = AppStagePreparationScene.eSceneStatus.LoadWait;

    public override void StartExecution()
    {
        base.StartExecution();
        AppMasterStage activeData = AppStageSelectHelper.GetInstance().GetActiveData();
        if (activeData != null)
        {
            AppSubTitleObject.Initialize(activeData.GetName());
        }
        this.m_stage_Setting_helper = new AppStagePreparationHelper();
        this.m_stage_Setting_helper.SetOnStartButtonDelegate(new AppStagePreparationScene.OnStartButtonDelegate(this.OnStartButtonFirst), new AppStagePreparationScene.OnStartButtonDelegate(this.OnStartButtonEnd));
        this.m_stage_Setting_helper.SetOnBackButtonDelegate(new AppStagePreparationScene.OnStartButtonDelegate(this.OnBackButton));
        this.m_status = AppStagePreparationScene.eSceneStatus.LoadWait;
    }

    public override void EndExecution()
    {
        base.EndExecution();
        AppMasterStage activeData = AppStageSelectHelper.GetInstance().GetActiveData();
        if (activeData != null)
        {
            AppAreaDataHelper.GetInstance().SetActiveChapterID(activeData.GetAreaId());
        }
    }

    public override void Execution()
    {
        base.Execution();
        switch (this.m_status)
        {
            case AppStagePreparationScene.eSceneStatus.LoadWait:
                this.LoadWait();
                break;
            case AppStagePreparationScene.eSceneStatus.StagePreparationWaiot:
                break;
            case AppStagePreparationScene.eSceneStatus.StageStartWait:
                this.StageStartWait();
                break;
            case AppStagePreparationScene.eSceneStatus.End:
                break;
            default:
                break;
        }
    }

    private void LoadWait()
    {
        if (this.m_stage_Setting_helper.HasLoaded())
        {
            this.m_stage_Setting_helper.InitializeSetting();
            aeSceneManager.GetInstance().OpenSceneCahngeEffect();
            this.m_status = AppStagePreparationScene.eSceneStatus.StagePreparationWaiot;
        }
    }

    private void OnStartButtonFirst()
    {
        AppFooterUI.GetInstance().SetButtonActive(false);
        AppHeaderUI.GetInstance().SetButtonActive(false);
        this.m_stage_Setting_helper.SetSceneContentsActive(false);
    }

    private void OnStartButtonEnd()
    {
        AppStagePlayHelper.GetInstance().StartRequest(this);
        this.m_status = AppStagePreparationScene.eSceneStatus.StageStartWait;
    }

    private void OnBackButton()
    {
    }

    private void StageStartWait()
    {
    }

    public void OnSuccess()
    {
        aeSceneManager.GetInstance().ChangeScene(AppStageSelectHelper.GetInstance().GetGameBeforeSceneName());
        this.m_status = AppStagePreparationScene.eSceneStatus.End;
        this.m_stage_Setting_helper.SetSceneContentsActive(false);
    }

    public void OnSuccess(AppUserStageClear stage_data)
    {
    }

    public void OnError(string error)
    {
        this.m_stage_Setting_helper.SetSceneContentsActive(true);
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
