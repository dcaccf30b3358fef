using UnityEngine;

/// <summary>
/// Scene start only opens the change effect and registers the standard UI layer.
/// </summary>
public class AppInfomationScene : aeSceneBase
{

	public AppInfomationScene() : base()
	{

	}
	
	/// <summary>
	/// Call to begin processing the scene
	/// </summary>
	public override void StartExecution()
	{
		base.StartExecution();
		
		// シーンエフェクト処理を開始
		aeSceneManager.GetInstance().OpenSceneCahngeEffect();
		
		// レイヤー成立
		aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
	}
}
