using UnityEngine;

/// <summary>
/// アプリケーションのメイン.継承先のStartから呼ぶ.
/// </summary>
public class aeApplicationMain : MonoBehaviour
{
	/// <summary>
	/// 開始.シーン・タッチ・タスク・サウンド・通信を動かすアプリケーションマネージャを作る.
	/// </summary>
	protected void StartApplication()
	{
		aeApplicationManager.Instance();
	}

	/// <summary>
	/// 毎フレームの処理.各マネージャはアプリケーションマネージャのUpdateで動くので、
	/// ここではマネージャが居続けることだけを保つ.
	/// </summary>
	protected void UpdateApplication()
	{
		aeApplicationManager.Instance();
	}
}
