public class AppStageSelectHelper : AppBaseUISceneHelper
{
	private static AppStageSelectHelper m_instance = null;

	// -----------------------------------------------
	// メンバ変数
	private string m_selected_key;

	private AppMasterStage m_active_data;

	private string m_next_scene_name;

	private int m_adv_id;

	private int m_special_senario_id;

	private bool m_skip_flag;

	public AppStageSelectHelper()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);

		SetAutoDeleteFlg(false);
	}

	public override void Release()
	{
		base.Release();
		m_active_data = null;
		if (m_instance != null)
		{
			aeObjectTaskManager.GetInstance().UnRegist(m_instance.GetTaskId());
			m_instance = null;
		}
	}

	// -----------------------------------------------
	// インスタンス
	public static AppStageSelectHelper GetInstance()
	{
		if (m_instance == null) { m_instance = new AppStageSelectHelper(); }
		return m_instance;
	}

	// -----------------------------------------------
	// 正常終了時の次のシーン
	public void SetNextSceneName(string next_scene_name)
	{
		m_next_scene_name = next_scene_name;
	}

	public string GetNextSceneName()
	{
		return m_next_scene_name;
	}

	public int GetADVID()
	{
		return m_adv_id;
	}

	public void SetADVID(int adv_id)
	{
		m_adv_id = adv_id;
	}

	public int GetStartADVID()
	{
		if (m_next_scene_name == "UI_StageSelectScene") {
			return m_special_senario_id;
		}
		return m_active_data.GetStartAdv();
	}

	public int GetEndADVID()
	{
		if (m_next_scene_name == "UI_StageSelectScene") {
			return m_special_senario_id;
		}
		return m_active_data.GetEndAdv();
	}

	// -----------------------------------------------
	// 選択データ

	public AppMasterStage GetActiveData() { return m_active_data; }
	public void SetActiveData(AppMasterStage active_data) { m_active_data = active_data; }

	public int GetSpecialSenarioID() { return m_special_senario_id; }
	public void SetSpecialSenarioID(int special_senario_id) { m_special_senario_id = special_senario_id; }

	// ------------------------------
	// 汎用行動選択からゲーム本戦に入るまで　遷移するシーン名先取得
	public string GetGameNextSceneName()
	{
		m_adv_id = GetEndADVID();
		if( m_adv_id == 0 ){
			return "UI_StageSelectScene";
		}

		return m_skip_flag ? "UI_StageSelectScene" : "TestAdventureScene";
	}

	public string GetGameBeforeSceneName()
	{
		var start_adv_id = GetStartADVID();
		m_skip_flag = false;
		if (start_adv_id == 0)
		{
			return "GameScene";
		}

		var status = AppStageProgressHelper.GetClearStatus(m_active_data.GetAreaId(), m_active_data.GetId());
		m_skip_flag = (status == AppMasterStageProgress.eStageClearStatus.Clear || status == AppMasterStageProgress.eStageClearStatus.Complete)
					   && AppOptionHelper.GetSenarioSkip();
		// Clearかつ選択肢スキップ有効化状態の場合はスキップする
		return m_skip_flag ? "GameScene" : "TestAdventureScene"; 
	}

}
