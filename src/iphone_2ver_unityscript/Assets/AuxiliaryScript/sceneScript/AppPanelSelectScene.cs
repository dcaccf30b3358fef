/*
 * Scene state machine for the panel select screen. StartExecution creates the helper in LoadWait,
 * and each Execution polls HasLoaded until it succeeds. It then opens the scene-change effect and
 * moves to SelectWait, where nothing further happens.
 */
using UnityEngine;

public class AppPanelSelectScene : aeSceneBase {

	private enum eSceneStatus {
		LoadWait,
		SelectWait,
		End,
	}
	
	private eSceneStatus			m_status;
	
	private AppUIPanelSelectHelper	m_panel_select;

	public override void StartExecution()
	{
		base.StartExecution();
		
		m_status			= eSceneStatus.LoadWait;

		m_panel_select		= new AppUIPanelSelectHelper();
	}
	
	public override void Execution () 
	{
		base.Execution();

		switch (m_status)
		{
			case eSceneStatus.LoadWait:		LoadWait();		break;
			case eSceneStatus.SelectWait:					break;
			case eSceneStatus.End:							break;
		}
	}
	
	private void LoadWait()
	{
		if ( m_panel_select.HasLoaded() )
		{
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			
			// Leaving LoadWait here makes the effect open only once.
			m_status		    = eSceneStatus.SelectWait;
		}
	}
}

//=====================================================================
//		シーンセッティング
//=====================================================================
public class AppPanelSelectSceneSetting : aeSceneSettingBase {
	
	public AppPanelSelectSceneSetting()
	{
		
	}
	
	/// <summary>
	/// Registers a new scene instance with the scene manager.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		
		AppPanelSelectScene Preference  = new AppPanelSelectScene();
		
		aeSceneManager.GetInstance().RegistSceneClass(Preference);
	}
}
