/*
 * Plays a named clip that is already on an Animation component, then runs an optional action once
 * the clip's length has passed, checked each frame by a coroutine. If the clip is missing, the
 * action runs at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using aeUnityEngine;

// Animationコンポーネントの拡張クラス
public class AppAnimation
{
	// そのアニメーションの再生時間を返してくれるよ
	public static float Play( Animation animation, string name, System.Action action = null )
	{
		if( animation.GetClip(name) )
		{
			// アニメーションをセット
			animation.PlayQueued(name, QueueMode.PlayNow, PlayMode.StopAll);

			// 現在の時間 + アニメーションの時間
			float end_time = aeTime.GetTime() + animation[name].length;

			// アニメーション終了時にアクションをするよ
			aeCoroutine.Execution( WaitAction(end_time, action) );

			// 再生時間を返すよ
			return end_time;
		}

		// アニメーションが見つからなかったら直接Action実行
		if( action != null )
		{
			action();
		}

		// 現在の時間を返す
		return aeTime.GetTime();
	}

	// アニメーション終了時にActionをするよ
	private static IEnumerator WaitAction( float end_time, System.Action action )
	{
		while( aeTime.GetTime() < end_time )
		{
			yield return null;
		}

		// ActionがあったらInvokeするよ
		if( action != null )
		{
			action();
		}
	}
}
