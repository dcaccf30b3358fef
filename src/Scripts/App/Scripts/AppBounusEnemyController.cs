using aeUnityEngine;

/// <summary>
/// ボーナスコントローラー
/// </summary>
public class AppBounusEnemyController : AppBaseEnemyController 
{

}
