/*
 * Keeps one shared helper that sends the stage start, clear, give-up and continue requests and
 * passes each result on to the interface the caller supplied. The start request takes the active
 * stage from AppStageSelectHelper, and a successful start response stores an AppUserStage. The
 * reward id of that stored stage is what the clear and give-up requests send, so those two do
 * nothing until a start has succeeded. Each request method overwrites the stored interface, so
 * callbacks go to whoever made the latest request.
 */
#region Header

using aeJson;
using aeUnityEngine;

#endregion Header

/// <summary>
/// ステージプレイ用ヘルパー.
/// </summary>
public class AppStagePlayHelper : aeBase, AppRequestStageClear.ResponseStage, AppRequestStageContinue.ResponseStage, AppRequestStageGiveUp.ResponseStage, AppRequestStageStart.ResponseStage
{
	#region var

	/// <summary>
	/// 内部で使用するフラグ.
	/// </summary>
	private enum eFlag
	{
		UseHttp,
	}

	/// <summary>
	/// 実行タスクの優先順位.
	/// </summary>
	private const int TASK_PRIORITY = 15000;

	/// <summary>
	/// Bit set indexed by eFlag; each success handler clears the UseHttp bit.
	/// </summary>
	private aeFlag m_flag;

	/// <summary>
	/// Receiver for the outcome of the most recent request; every request method replaces it before
	/// sending.
	/// </summary>
	private AppStageRequestInterface m_stage_interface;

	/// <summary>
	/// Stage state from the last successful start response; null until then and after Dispose.
	/// </summary>
	private AppUserStage m_stage_data;

	private AppRequestStageStart m_stage_start_request;

	private AppRequestStageClear m_stage_clear_request;

	private AppRequestStageGiveUp m_stage_give_up_request;

	private AppRequestStageContinue m_stage_continue_request;

	private static AppStagePlayHelper m_instance;

	#endregion var

	public AppStagePlayHelper()
	{
		m_flag = new aeFlag();
	}
	
	/// <summary>
	/// オブジェクトを破棄します.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		
		m_stage_start_request = null;
		m_stage_clear_request = null;
		m_stage_give_up_request = null;
		m_stage_continue_request = null;
		// Clearing the static reference makes the next GetInstance call build a new helper instead
		// of handing back this disposed one.
		m_instance = null;

		m_stage_interface = null;
		m_stage_data = null;
		
		m_flag = null;
	}

	/// <summary>
	/// ステージプレイ用ヘルパーのインスタンスを取得する.
	/// </summary>
	/// <returns>インスタンス.</returns>
	public static AppStagePlayHelper GetInstance()
	{
		// Created on first use; later calls return the same object until Dispose clears it.
		if(m_instance == null)
		{
			m_instance = new AppStagePlayHelper();
		}
		
		return m_instance;
	}

	/// <summary>
	/// ステージ開始通信を開始する.
	/// </summary>
	/// <param name="stage_interface">通信結果を返すインターフェース.</param>
	public void StartRequest(AppStageRequestInterface stage_interface)
	{
		// When no stage is active, nothing is sent and the interface is neither stored nor called
		// back.
		AppMasterStage stage_data = AppStageSelectHelper.GetInstance().GetActiveData();
		if(stage_data != null)
		{
			m_stage_interface = stage_interface;
			m_stage_start_request = new AppRequestStageStart(this);
			m_stage_start_request.Request(stage_data.GetAreaId(), stage_data.GetId());
		}
	}

	/// <summary>
	/// ステージクリア通信を開始する.
	/// </summary>
	/// <param name="stage_interface">通信結果を返すインターフェース.</param>
	/// <param name="genocide_list">敵を倒した数群.</param>
	/// <param name="rest_hp_rate">チームHP残量の割合.</param>
	/// <param name="skill_use">スキル使用状況.</param>
	public void ClearRequest(AppStageRequestInterface stage_interface, string genocide_list, int rest_hp_rate, aeJsonData skill_use)
	{
		// Without stored stage data there is no reward id to send, so the call is skipped without
		// any callback.
		if(m_stage_data != null)
		{
			m_stage_interface = stage_interface;
			m_stage_clear_request = new AppRequestStageClear(this);
			m_stage_clear_request.Request(m_stage_data.GetRewardId(), genocide_list, rest_hp_rate, skill_use);
		}
	}

	/// <summary>
	/// ステージ失敗(ギブアップ)通信を開始する.
	/// </summary>
	/// <param name="stage_interface">通信結果を返すインターフェース.</param>
	/// <param name="skill_use">スキル使用状況.</param>
	public void GiveUpRequest(AppStageRequestInterface stage_interface, aeJsonData skill_use)
	{
		if(m_stage_data != null)
		{
			m_stage_interface = stage_interface;
			m_stage_give_up_request = new AppRequestStageGiveUp(this);
			m_stage_give_up_request.Request(m_stage_data.GetRewardId(), skill_use);
		}
	}

	/// <summary>
	/// ステージコンティニュー通信を開始する.
	/// </summary>
	/// <param name="stage_interface">通信結果を返すインターフェース.</param>
	/// <param name="use_ticket">チケットを使用するか.</param>
	public void ContinueRequest(AppStageRequestInterface stage_interface, bool use_ticket)
	{
		// Unlike clear and give-up, this request does not depend on stored stage data.
		m_stage_interface = stage_interface;
		m_stage_continue_request = new AppRequestStageContinue(this);
		m_stage_continue_request.Request(use_ticket);
	}

	/// <summary>
	/// ステージ開始通信が成功した.
	/// </summary>
	public void OnSuccess()
	{
		m_flag.Off((int)eFlag.UseHttp);

		if(m_stage_interface != null) {
			m_stage_interface.OnSuccess();
		}
	}

	/// <summary>
	/// ステージ開始通信が成功した.
	/// </summary>
	public void OnSuccess(AppUserStage stage_data)
	{
		m_flag.Off((int)eFlag.UseHttp);
		// The previous stage data is disposed before it is replaced, so only the newest start
		// response is kept.
		if(m_stage_data != null) {
			m_stage_data.Dispose();
		}
		m_stage_data = stage_data;
		
		if(m_stage_interface != null) {
			m_stage_interface.OnSuccess();
		}
	}

	/// <summary>
	/// ステージ終了通信が成功した.
	/// </summary>
	/// <param name="stage_data">ステージ終了通信で受け取ったデータ.</param>
	public void OnSuccess(AppUserStageClear stage_data)
	{
		m_flag.Off((int)eFlag.UseHttp);

		// Only this overload passes the response data on; the give-up handler below calls the
		// parameterless OnSuccess and keeps nothing from its data.
		if(m_stage_interface != null) {
			m_stage_interface.OnSuccess(stage_data);
		}
	}

	/// <summary>
	/// ステージ失敗(ギブアップ)通信が成功した.
	/// </summary>
	/// <param name="stage_data">ステージ失敗(ギブアップ)通信で受け取ったデータ.</param>
	public void OnSuccess(AppUserStageGiveUp stage_data)
	{
		m_flag.Off((int)eFlag.UseHttp);

		if(m_stage_interface != null) {
			m_stage_interface.OnSuccess();
		}
	}

	/// <summary>
	/// 通信でエラーが発生したら呼び出される.
	/// </summary>
	/// <param name="error">エラー内容.</param>
	public void OnError(string error)
	{
		m_stage_interface.OnError(error);
	}

	/// <summary>
	/// ステージデータを取得する.
	/// </summary>
	/// <returns>ステージデータ.</returns>
	public AppUserStage GetStageData()
	{
		// Null before a start request has succeeded or after Dispose.
		return m_stage_data;
	}
}
