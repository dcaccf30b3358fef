/*
 * Adds face animation to the animated model. CreateFaceAnimationModel wraps CreateAnimationModel.
 * When that completes, it takes the first AppFaceAnimation component on the game object, sets its
 * own ready flag and forwards the callback. Face clips are looked up by name under the Face asset
 * type for the model type and given to that component. The combined PlayReaction overloads start
 * the reaction face at once and switch to the idle face when the body reaction's end callback
 * fires. Every face call returns quietly when no component was found.
 */
using UnityEngine;

/// <summary>
/// 顔アニメーション制御付きのモデル
/// </summary>
public class AppFaceAnimationModel : AppAnimationModel
{
	/// <summary>
	/// Null until SetFaceController finds a component, and again after Release.
	/// </summary>
	protected AppFaceAnimation m_face_controller;	// 顔アニメーション制御
	/// <summary>
	/// Set only inside the creation callback, after the face controller lookup.
	/// </summary>
	protected bool m_is_create_animation_model;		// アニメーションモデル生成フラグ
	
	public AppFaceAnimationModel()
	{
	}

	/// <summary>
	/// The end callback is optional and receives the model once both body and face setup have
	/// finished.
	/// </summary>
	public virtual void CreateFaceAnimationModel(
		GameObject prefab,
		string model_type,
		string default_idling,
		CompleteAnimationModel end_action = null)
	{
		m_is_create_animation_model = false;
		
		CreateAnimationModel( prefab, model_type, default_idling,
			delegate( AppAnimationModel instance ) {
				// 顔アニメーションコントローラセット
				this.SetFaceController();
				
				m_is_create_animation_model = true;
				if (end_action != null)
				{
					end_action(instance);
				}
			} );
	}

	/// <summary>
	/// 顔アニメーションコントローラセット
	/// プレハブにスクリプトがアタッチされている必要がある
	/// </summary>
	public void SetFaceController()
	{
		// The prefab must carry an AppFaceAnimation component; otherwise m_face_controller stays
		// as it was.
		AppFaceAnimation[] comps = aeGameObject.GetComponents<AppFaceAnimation>( m_game_object );
		if (comps.Length > 0)
		{
			// With several components, only the first is used.
			m_face_controller = comps[0];
		}
	}

	/// <summary>
	/// 顔アニメーション再生
	/// </summary>
	/// <param name="name">アニメーション名</param>
	public void PlayFaceAnimation(string name)
	{
		// The clip is looked up before the controller check, so a missing controller still costs a
		// lookup.
		AnimationClip anim = AppAnimationAsset.GetAnimation(eAnimationAssetType.Face, this.GetModelType(), name);
		if (anim)
		{
			if (m_face_controller == null) {
				return;
			}
			// The clip is added to the component each time before it is played by its name.
			m_face_controller.AddClip(anim);
			m_face_controller.Play(anim.name);
		}
	}
	
	/// <summary>
	/// リアクション再生
	/// 顔アニメは連動させたくない場合
	/// </summary>
	/// <param name="reaction_body">ボディアニメ</param>
	/// <param name="reaction_face">顔アニメ</param>
	public void PlayReaction( string reaction_body, string reaction_face )
	{
		PlayFaceAnimation( reaction_face );
		// Calls the base one-argument overload, which passes no end callback.
		PlayReaction( reaction_body );
	}
	
	/// <summary>
	/// リアクション再生
	/// </summary>
	/// <param name="reaction_body">ボディアニメ</param>
	/// <param name="reaction_face">顔アニメ</param>
	/// <param name="idling_body">待機ボディアニメ</param>
	/// <param name="idling_face">待機顔アニメ</param>
	public void PlayReaction( 
		string reaction_body,
		string reaction_face,
		string idling_body,
		string idling_face
		)
	{
		PlayFaceAnimation( reaction_face );
		// The idle face runs only if the body reaction starts and ends, since that overload does
		// nothing when the reaction body clip is missing.
		PlayReaction( reaction_body, idling_body,
			delegate( AppMotionController a ) {
				PlayFaceAnimation( idling_face );
			} );
	}

	/// <summary>
	/// リアクション再生
	/// </summary>
	/// <param name="reaction_body">ボディアニメ</param>
	/// <param name="reaction_face">顔アニメ</param>
	/// <param name="idling_body">待機ボディアニメ</param>
	/// <param name="idling_face">待機顔アニメ</param>
	/// <param name="callback">コールバック</param>
	public void PlayReaction( 
		string reaction_body,
		string reaction_face,
		string idling_body,
		string idling_face,
		System.Action callback
		)
	{
		PlayFaceAnimation( reaction_face );
		PlayReaction( reaction_body, idling_body,
		              delegate( AppMotionController a ) {
			PlayFaceAnimation( idling_face );
			// The caller's callback runs after the idle face starts, and only when the body
			// reaction's end callback fires.
			if (callback != null) {
				callback();
			}
		} );
	}
	
	/// <summary>
	/// 口パク開始
	/// </summary>
	public void StartMouthAnimation()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.StartMouthAnimation();
	}
	
	public void StartMouthAnimation( float speed )
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.StartMouthAnimation(speed);
	}
	
	public void StopMouthAnimation()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.StopMouthAnimation();
	}
	
	/// <summary>
	/// 瞬きさせる
	/// </summary>
	public void EyeBlinkOnce()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.BlinkAnimationOnce();
	}
	
	public void EyeBlinkTwice()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.BlinkAnimationTwice();
	}
	
	public void SetEyeTarget( Transform target )
	{
		if (m_face_controller == null) {
			return;
		}
		// Passes the target as it is, including null.
		m_face_controller.EYE_TARGET = target;
	}
	
	public bool IsPlayingFaceAnimation()
	{
		if (m_face_controller == null) {
			return false;
		}
		// False when no face controller exists.
		return m_face_controller.IsPlaying();
	}
	
	/// <summary>
	/// モデル生成完了フラグ
	/// </summary>
	public bool IsCreateFaceAnimationModel()
	{
		return m_is_create_animation_model;
	}
	
	public void PauseFaceAnimation()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.Pause();
	}
	
	public void ResumeFaceAnimation()
	{
		if (m_face_controller == null) {
			return;
		}
		m_face_controller.Resume();
	}
	

	/// <summary>
	/// 解放
	/// </summary>
	public override void Release()
	{
		// Only the reference is cleared here; the component goes with the game object, which the
		// base Release deletes.
		m_face_controller = null;
		
		base.Release ();
	}
}
