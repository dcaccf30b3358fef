/*
 * On Start, asks the UI manager to build an aeUIObject from this GameObject.
 */
using UnityEngine;

/// <summary>
/// 起動時にUIのオブジェクトの初期化を行うコンポーネント
/// </summary>
public class AppStartUpUIObjectComponent : aeMonoBehaviourBase
{
	void	Start()
	{
		aeUIManager.GetInstance().CreateUIObjectFromInstanceObject<aeUIObject>( this.gameObject );
	}
}
