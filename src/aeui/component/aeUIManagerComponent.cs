/*
 * On Awake, wraps each direct child of the panels in UI_PANEL_LIST as an aeUIObject with the
 * default pause level, so objects already in the scene run under aeUIManager.
 */
using UnityEngine;
using aeUnityEngine;

public class aeUIManagerComponent : aeMonoBehaviourBase
{
	public UIPanel[] UI_PANEL_LIST; //!< UIオブジェクトのリストに登録するUIの親

	/**
	 * UIマネージャーコンポーネント開始時
	 */
	protected void Awake()
	{
		// Called before the null check, so the manager and its layer are created even when no
		// panels are set.
		aeUIManager UI_MANAGER = aeUIManager.GetInstance(); // UIマネージャの取得

		if( UI_PANEL_LIST == null ) return; // UIパネルリストが登録されていなかったら返る

		for( int i = 0; i < UI_PANEL_LIST.Length; i++ ) // 登録されているUIパネルを
		{
			if( UI_PANEL_LIST[ i ] == null ) continue; // UIパネルが登録されていなかったら飛ばす

			// UIオブジェクトリストに登録
			int count = UI_PANEL_LIST[ i ].transform.childCount;
			for( int j = 0; j < count; j++ )
			{
				if( UI_PANEL_LIST[ i ] != null && UI_PANEL_LIST[ i ].transform != null )
				{
					Transform t = UI_PANEL_LIST[ i ].transform.GetChild( j );
					if( t != null )
					{
						// UIオブジェクトリストに登録
						UI_MANAGER.CreateUIObjectFromInstanceObject<aeUIObject>( t.gameObject );
					}
				}
			}
		}
	}

	/**
	 * 破棄される時呼ばれます
	 */
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
}
