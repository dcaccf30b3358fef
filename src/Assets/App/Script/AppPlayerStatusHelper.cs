/*
 * A singleton object task whose Execution runs through the task manager. It regenerates stamina
 * from the time passed since the stored recovery timestamp, pushes the values to the header UI,
 * and refreshes the header whenever the loaded level changes. Static helpers turn the master
 * experience table into the experience needed per rank and a 0–1 gauge ratio. Creating the
 * instance registers it, so the first GetInstance call starts the updates.
 */
using UnityEngine;
using aeUnityEngine;
using System;

public class AppPlayerStatusHelper : aeObjectTask {

	/// <summary>
	/// タスク登録の優先度.
	/// </summary>
	private const int TASK_PRIORITY = 600000;

	/// <summary>
	/// ポーズレベル.
	/// </summary>
	private const int PAUSE_LEVEL = 100000;

	/// <summary>
	/// データ更新の間隔時間.
	/// </summary>
	private const float UPDATE_INTERVAL_TIME = 0.5f;

	//  ユーザデータクラス
	private static AppPlayerStatusHelper m_instance;

	/// <summary>
	/// Whole seconds elapsed on the last update. The timer display is refreshed only when this
	/// changes.
	/// </summary>
	private int m_previous_seconds;

	/// <summary>
	/// Level index seen last, compared each update to spot a scene change.
	/// </summary>
	private int m_load_level;

	public AppPlayerStatusHelper()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, TASK_PRIORITY);
		this.SetAutoDeleteFlg(false);
		this.SetPauseLv(PAUSE_LEVEL);

		m_load_level = aeApplication.GetLoadedLevel();
	}
	
	// インスタンスを取得する.
	public static AppPlayerStatusHelper GetInstance()
	{
		if(m_instance == null)
		{ m_instance = new AppPlayerStatusHelper(); }

		return m_instance;
	}

	//ユーザデータを設定するメソッド
	public void CreateUserStatus()
	{
		AppHeaderUI.GetInstance().AppryPlayerData();
	}

	//ユーザデータを更新するメソッド
	public override void Execution()
	{
		base.Execution();

		if(!IsStaminaMax())
		{
			DateTime now = AppMasterConfig.GetLocalTime();
			//時間更新処理
			var diff = now - AppUser.GetUser().GetStaminaRecoveryTime();
			int seconds = (int)diff.TotalSeconds;
			int interval = AppMasterConfig.GetHealingInterval();
			if(seconds >= interval)
			{
				// Example: interval 300 and 750 s elapsed give 2 points with 150 s left over. The
				// recovery time becomes now minus 150 s, so the partial interval carries forward.
				int recovery = seconds / interval;
				int amari = seconds % interval;

				int stamina = AppUser.GetUser().GetCurrentStamina() + recovery;
				// When the recovery reaches max, stamina is clamped and the gauge is shown full.
				// The early return skips the timer and level-change checks for this update.
				if(stamina >= AppUser.GetUser().GetMaxStamina())
				{
					AppUser.GetUser().SetCurrentStamina(AppUser.GetUser().GetMaxStamina());
					AppHeaderUI.GetInstance().SetStaminaHealGaugeValues(1f, 0, 0);
					if(AppHeaderUI.GetInstance().IsActive())
					{
						AppHeaderUI.GetInstance().AppryStaminaNow(AppUser.GetUser().GetCurrentStamina());
					}
					return;
				}
				else
				{
					AppUser.GetUser().SetStaminaRecoveryTime(now.AddSeconds(-amari));
					AppUser.GetUser().SetCurrentStamina(stamina);
					
					if(AppHeaderUI.GetInstance().IsActive())
					{
						AppHeaderUI.GetInstance().AppryStaminaNow(AppUser.GetUser().GetCurrentStamina());
					}
				}
			}

			// アクティブならばスタミナの更新を行う.
			if(m_previous_seconds != seconds)
			{
				if(AppHeaderUI.GetInstance().IsActive())
				{ UpdateStaminaTimerObject(); }
			}
			m_previous_seconds = seconds;
		}

		if(m_load_level != aeApplication.GetLoadedLevel())
		{
			m_load_level = aeApplication.GetLoadedLevel();

			// HeaderUIにユーザー情報を反映させる.
			AppHeaderUI.GetInstance().AppryPlayerData();
			UpdateStaminaTimerObject();
		}
	}

	public void UpdateStaminaTimerObject()
	{
		if(IsStaminaMax())
		{
			AppHeaderUI.GetInstance().SetStaminaHealGaugeValues(1f, 0, 0);
		}
		else
		{
			// The remaining time is the interval minus the elapsed time. With interval 300 and 130
			// s elapsed this is 170, shown as 2 min 50 s. The gauge ratio is current over max
			// stamina.
			int remainingSeconds = AppMasterConfig.GetHealingInterval() - (int)(AppMasterConfig.GetLocalTime() - AppUser.GetUser().GetStaminaRecoveryTime()).TotalSeconds;
			int minutes = remainingSeconds / 60;
			int seconds = remainingSeconds % 60;

			float ratio = (float)AppUser.GetUser().GetCurrentStamina() / (float)AppUser.GetUser().GetMaxStamina();
			AppHeaderUI.GetInstance().SetStaminaHealGaugeValues(ratio, minutes, seconds);
		}
	}
	/// <summary>
	/// ランク上昇に必要な必要経験値を返す.
	/// </summary>
	public static int GetRankUpExp(int rank)
	{
		// Ranks of 0 or below give 0. A rank at or past the last table element's rank gets that
		// element's value. Any other rank needs an exact match, or gives 0 when it has none.
		if(rank <= 0){ return 0; }

		AppMasterExp[] master = AppMaster.GetExp();
		AppMasterExp end = master[master.Length - 1];
		if(end.GetRank() <= rank)
		{ return end.GetExp(); }

		int index = Array.FindIndex(master, (AppMasterExp exp) => { return exp.GetRank() == rank; });
		return index != -1 ? master[index].GetExp() : 0;
	}

	/// <summary>
	/// 次のランクに上がるまでの必要な経験値を返す.
	/// </summary>
	public static int GetNextExp()
	{
		// Negative results, meaning experience beyond the threshold, are clamped to 0.
		int need_exp = GetRankUpExp(AppUser.GetUser().GetRank()) - AppUser.GetUser().GetExp();
		return need_exp >= 0 ? need_exp : 0;
	}

	/// <summary>
	/// 現在の自分自身に紐づいたゲージの値
	/// </summary>
	/// <returns>0~1</returns>
	public static float GetExpGaugeValue()
	{
		return GetExpGaugeValue(AppUser.GetUser().GetRank(), AppUser.GetUser().GetExp());
	}

	/// <summary>
	/// 任意 のランクと経験値に対応したゲージの値
	/// </summary>
	/// <returns>0~1</returns>
	public static float GetExpGaugeValue(int rank, int exp)
	{
		//前のランクのRankUpExpを持ってくる.
		int prev_rank_rank_up_exp = GetRankUpExp(rank - 1);
		//現在のランクのRankUpExpを持ってくる.
		int rank_up_exp = GetRankUpExp(rank) - prev_rank_rank_up_exp;
		
		// The thresholds are treated as cumulative. With rank 2 at 100, rank 3 at 300 and exp 200,
		// the gauge is (200−100)/(300−100) = 0.5.
		return (float)(exp - prev_rank_rank_up_exp) / (float)rank_up_exp;
	}

	/// <summary>
	/// スタミナゲージが満タンかどうか.
	/// </summary>
	public bool IsStaminaMax()
	{
		return AppUser.GetUser().GetCurrentStamina() == AppUser.GetUser().GetMaxStamina();
	}
}
