/*
 * Fades a UI group in or out through its aeUIAnimationComponent and reports the end of each change
 * to one callback supplied by the caller. SetGroupActive finds or adds the animation component on
 * first use and cuts short any animation still playing. It then starts the new animation with
 * OnActiveChangeEnd as its end handler, which forwards to the stored callback once.
 */
using UnityEngine;
using aeUnityEngine;

[RequireComponent( typeof( aeUIAnimationComponent ) )]
public class aeUIGroupComponent : aeMonoBehaviourBase, aeUIComponent
{
	public delegate void OnActiveChange( aeUIGroupComponent group );

	protected aeUIAnimationComponent m_ui_animation_component; //!< アクティブ状態を変化させるコンポーネント
	protected OnActiveChange m_call_back; //!< 変化が終わったら呼ばれるコールバック

	protected enum eFlag
	{
		Pause, //!< ポーズ状態
	}
	protected aeFlag m_flag = new aeFlag();


	/**
	 * アクティブ状態の変更
	 */
	public virtual void SetGroupActive( bool active, OnActiveChange call_back )
	{
		// When the GameObject is already in the requested state, no animation starts and the given
		// callback is neither stored nor ever called.
		if( active == gameObject.activeSelf ) return; // アクティブ状態が同じなら返る

		// Only one callback is held, so a second call made before the first change ends replaces
		// it.
		m_call_back = call_back; // コールバック登録

		// アニメーションコンポーネントを取得または追加します
		if( m_ui_animation_component == null )
		{
			m_ui_animation_component = aeGameObject.GetComponent<aeUIAnimationComponent>( gameObject ); // コンポーネントを取得
			if( m_ui_animation_component == null ) // コンポーネントが無かったら
			{
				m_ui_animation_component = aeGameObject.AddComponent<aeUIAnimationComponent>( gameObject ); // アニメーションコンポーネントを追加
			}
		}

		// アニメーションコンポーネントの動作中ならここで停止しておく
		if( m_ui_animation_component.IsPlaying() )
		{
			m_ui_animation_component.ChangeStateImidate();
		}

		m_ui_animation_component.SetActiveAnimation( active, OnActiveChangeEnd ); // アクティブ状態を変更
	}

	/**
	 * アクティブ状態の変更が終わったら呼ばれます
	 */
	protected virtual void OnActiveChangeEnd( aeUIAnimationComponent ui_anime )
	{
		if( m_call_back != null ) // コールバック登録がされていたら
		{
			m_call_back( this ); // コールバック発行
			// Cleared after firing, so a later animation end does not call it again.
			m_call_back = null; // コールバック削除
		}
	}

	/**
	 * 破棄されるとき呼ばれる
	 */
	public override void OnDestroy()
	{
		base.OnDestroy();

		m_ui_animation_component = null;
		m_call_back = null;
	}

	/**
	 * ポーズの切り替え
	 */
	public virtual void SetPauseStatus( bool pause )
	{
		if( pause )	{ m_flag.On( ( int )eFlag.Pause ); }
		else		{ m_flag.Off( ( int )eFlag.Pause ); }
	}
}
