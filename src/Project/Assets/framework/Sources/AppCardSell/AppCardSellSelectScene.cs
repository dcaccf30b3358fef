/*
 * Drives the card sell selection scene. Each frame it polls the helper until loading finishes,
 * then runs the helper's InitializeSetting once, opens the scene-change effect and waits for
 * input. EndExecution clears pending card material loads and resets asset bundle requests.
 */
using UnityEngine;

public class AppCardSellSelectScene : aeSceneBase
{
	#region members

	AppUICardSellSelectHelper m_helper;
	private eSceneStatus m_status;
	#endregion
	#region methods
	private enum eSceneStatus
	{
		LoadWait,
		InputWait,
		End
	}
	
	#region overrides
	public override void StartExecution()
	{
		base.StartExecution();
		m_helper = new AppUICardSellSelectHelper();
		m_status = eSceneStatus.LoadWait;
	}
	public override void Execution()
	{
		base.Execution();
		switch( m_status ) {
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.InputWait:
			break;
		}
	}
	void LoadWait()
	{
		if( !m_helper.HasLoaded() ) return;
		// This runs once, on the first frame after loading completes and before the scene-change
		// effect opens.
		m_helper.InitializeSetting();
        aeSceneManager.GetInstance().OpenSceneCahngeEffect();
		m_status = eSceneStatus.InputWait;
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
