/// <summary>
/// ガチャで取得したカード一覧シーン
/// </summary>
public class AppGachaGetListScene : aeSceneBase {
	/// <summary>
	/// Filled by SetCardList, called from the effect scene before it changes to this scene.
	/// </summary>
	static AppUserCard[] m_card_list = null;
	static bool[] m_is_new;

	AppGachaGetListHelper m_helper;

	bool m_is_loded = false;

	public override void StartExecution(){
		base.StartExecution();
		m_is_loded = false;
		// Without a list no helper is made, and Execution would then dereference a null m_helper.
		if( m_card_list != null ){
			m_helper = new AppGachaGetListHelper();
			m_helper.Initialize(m_card_list, m_is_new);
		}
	}

	public override void Execution(){
		base.Execution();

		// The transition opens once per start, after the helper has loaded; m_is_loded is reset in
		// StartExecution.
		if( !m_is_loded  && m_helper.HasLoaded() ){
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			m_is_loded = true;
		}
	}
	
	public override void EndExecution() {
		base.EndExecution();

		// Clears pending card material loads and asset bundle requests made for the list.
		AppCardMaterialManager.GetInstance().ClearLoading();
		AppAssetBundleManager.ResetRequest();
	}

	public static void SetCardList( AppUserCard[] card_list, bool[] is_new ){
		m_card_list = card_list;
		m_is_new = is_new;
	}
}
