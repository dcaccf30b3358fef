/*
 * Plays an animation on an effect object each time it is enabled. The first enable finds the
 * object's Animation component, adding one if it is missing. Each enable then plays a clip whose
 * name comes from the object's name: any "(clone)" and what follows it are cut off, and "_MOD" is
 * replaced by "_MOT". A public overload plays any given clip, registering it under its own name
 * first. Both play paths start at once and stop every other clip.
 */
using UnityEngine;

/// <summary>
/// アニメーションするエフェクトのコンポーネントです
/// </summary>
public class AppAnimationEffectComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// Set only by Initialize, and both PlayAnimation overloads dereference it, so Initialize must
	/// run before either of them.
	/// </summary>
	protected Animation m_animation;

	/// <summary>
	/// Keeps the Animation lookup to a single run, even though OnEnable calls Initialize on every
	/// enable.
	/// </summary>
	protected bool m_is_loaded = false;

	/// <summary>
	/// オブジェクトが有効になった時に呼ばれます
	/// </summary>
    protected virtual void OnEnable() 
	{
		// Initialize has to come first because PlayAnimation relies on m_animation being set.
		Initialize();
		PlayAnimation();
	}

	/// <summary>
	/// 初期化します
	/// </summary>
	protected virtual void Initialize()
	{
		if ( m_is_loaded ) return;
			m_is_loaded = true;

		// アニメーションを取得
		m_animation = GetGameObject().GetComponent<Animation>();
		if ( !m_animation )
			m_animation = GetGameObject().AddComponent<Animation>();
	}

	/// <summary>
	/// アニメーションを再生します
	/// </summary>
	public void PlayAnimation( AnimationClip clip )
	{
		// A null clip is ignored.
		if ( !clip ) return;

		// Registration is by name only: if a clip with this name is already present, that existing
		// clip is the one played.
		if( !m_animation.GetClip( clip.name ) )
			m_animation.AddClip( clip, clip.name );
		
		m_animation.PlayQueued( clip.name, QueueMode.PlayNow, PlayMode.StopAll );
	}

	/// <summary>
	/// 自分の持っているアニメーションを再生します
	/// </summary>
	protected void PlayAnimation()
	{
		string name = GetAnimationName();

		// If no clip carries the derived name, nothing plays and any current animation keeps
		// running.
		if ( !m_animation.GetClip( name ) )
			return;

		m_animation.PlayQueued( name, QueueMode.PlayNow, PlayMode.StopAll );
	}


	/// <summary>
	/// Example: "Fire_MOD(Clone)" becomes "Fire_MOD" in GetObjectName and then "Fire_MOT" here.
	/// Replace changes every "_MOD" and matches case exactly.
	/// </summary>
	protected string GetAnimationName()
	{
		string anim_name = GetObjectName();

		// モデルをアニメーションに変えます
		anim_name = anim_name.Replace( "_MOD", "_MOT" );

		return anim_name;
	}

	protected string GetObjectName()
	{
		// The "(clone)" search ignores case, so Unity's "(Clone)" matches, and Remove drops
		// everything from that point to the end of the name.
		string name = GetGameObject().name;

		// (clone)を取る
		if( name.IndexOf( "(clone)", System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			name = name.Remove( name.IndexOf( "(clone)", System.StringComparison.OrdinalIgnoreCase ) );

		return name;
	}
}
