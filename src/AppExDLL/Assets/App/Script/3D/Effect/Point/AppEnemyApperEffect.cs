using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトごとの待ち時間を管理する。
/// </summary>
public class AppEnemyApperEffect : aeBase 
{
	/// <summary>デフォルトの待ち時間</summary>
	private const float DEFAULT_WAIT_TIME = 0.5f;

	/// <summary>
	/// エフェクトのキーに対応する待ち時間。 
	/// </summary>
	private static Dictionary<aeEffectFileName.eList, float> WAIT_TIMES = new Dictionary<aeEffectFileName.eList, float>()
	{
		{ aeEffectFileName.eList.EnemyAppears,	0.5f },
	};


	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public AppEnemyApperEffect()
	{

	}

	/// <summary>
	/// エフェクトに対応した待ち時間の取得。
	/// </summary>
	/// <param name="effect"></param>
	/// <returns></returns>
	public static float GetWaitTime(aeEffectFileName.eList effect)
	{
		// Effects not listed in WAIT_TIMES fall back to DEFAULT_WAIT_TIME, so an entry only
		// matters when its time differs from 0.5 seconds.
		return WAIT_TIMES.ContainsKey(effect) ? WAIT_TIMES[effect] : DEFAULT_WAIT_TIME;
	}
}
