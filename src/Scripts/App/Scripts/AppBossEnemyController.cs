using aeUnityEngine;

/// <summary>
/// ボスエネミーコントローラー
/// </summary>
public class AppBossEnemyController : AppBaseEnemyController
{
	
}
