/// <summary>
/// Runs a small state machine for the card selection scene. StartExecution creates the helper and
/// enters LoadWait. Each frame, Execution polls the helper until it has loaded, then opens the
/// scene-change effect and moves to SelectWait, where nothing more happens per frame. EndExecution
/// clears pending card material loads and resets asset bundle requests.
/// </summary>
public class AppCardSelectScene : aeSceneBase
{

#region members
	private eSceneStatus m_status;
	private AppUICardSelectSceneHelper m_helper;
#endregion
#region methods
	private enum eSceneStatus
	{
		LoadWait,
		SelectWait,
		End
	}

#region オーバーライド

	public override void StartExecution()
	{
		base.StartExecution();
		m_status = eSceneStatus.LoadWait;
		m_helper = new AppUICardSelectSceneHelper();
	}

	public override void Execution()
	{
		base.Execution();
		switch( m_status ) {
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.SelectWait:

			break;
		case eSceneStatus.End:

			break;
		}
	}
	void LoadWait()
	{
		if( !m_helper.HasLoaded() ) return;
        aeSceneManager.GetInstance().OpenSceneCahngeEffect();
		m_status = eSceneStatus.SelectWait;
	}

	public override void EndExecution()
	{
		base.EndExecution();
		AppCardMaterialManager.GetInstance().ClearLoading();
		AppAssetBundleManager.ResetRequest();
	}

	#endregion
#endregion
}
