/// <summary>
/// CharacterViewer用Scene設定実体
/// </summary>
public class AppCharacterViewerSceneSetting : aeSceneSettingBase
{				   
	private AppCharacterViewerScene m_scene;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppCharacterViewerSceneSetting()
	{					  
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();					
		// A new scene object is created and registered on every Initialize, after the base setup.
		m_scene = new AppCharacterViewerScene();
		aeSceneManager.GetInstance().RegistSceneClass(m_scene);
	}
}
