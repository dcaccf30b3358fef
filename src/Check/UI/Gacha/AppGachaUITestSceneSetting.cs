/*
 * Test scene setup: registers a plain scene, plays the scene-open effect, then passes the gacha
 * master data to the UI component set in the inspector.
 */
using UnityEngine;

// ガチャUIテストシーンの設定（シーンの TestGachaUICompornent にガチャのマスターデータを渡す）
public class AppGachaUITestSceneSetting : aeSceneSettingBase
{
	public TestGachaUICompornent GACHA_UI;

	protected override void Initialize()
	{
		base.Initialize();

		aeSceneManager.GetInstance().RegistSceneClass( new aeSceneBase() );
		aeSceneManager.GetInstance().OpenSceneCahngeEffect();

		GACHA_UI.SetGachaData( AppMaster.GetGachaData() );
	}
}
