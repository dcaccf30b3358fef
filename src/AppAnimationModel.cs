/*
 * Builds an animated model in the background and plays body clips on it by name.
 * CreateAnimationModel clears the ready flag and starts a coroutine. The coroutine requests the
 * default idle clip and waits until the asset bundle manager reports that loading is complete. It
 * then initializes the base model from the prefab and builds an AppMotionController from the idle
 * clip and a generic controller loaded from resources. Every PlayIdling and PlayReaction overload
 * looks up body clips for the stored model type and passes them to that controller only when a
 * reaction or idle clip is found. Pause, resume and release calls go to the controller first and
 * then to the base class.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// モデルのアニメーション制御
/// </summary>
public class AppAnimationModel : AppBaseModel
{
	/// <summary>
	/// Callback type run at the end of creation, after the ready flag is set; it receives the model
	/// itself.
	/// </summary>
	public delegate void CompleteAnimationModel( AppAnimationModel instance );

	//------------------------
	// メンバ定義
	//------------------------
	protected AppMotionController m_motion_controller = null;	// モーション制御
	/// <summary>
	/// Set only once the prefab is initialized; GetAnimationClip and the face subclass use it to
	/// choose which model type's clips to look up.
	/// </summary>
	protected string m_modeltype;	// モデルタイプ
	/// <summary>
	/// Read by IsCreateModel; false from the start of CreateAnimationModel until the coroutine's
	/// last steps.
	/// </summary>
	private bool m_is_create_model;	// モデル生成フラグ
	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppAnimationModel()
	{
	}
	
	/// <summary>
	/// モデル生成
	/// </summary>
	/// <param name="prefab">プレハブ</param>
	/// <param name="model_type">モデルタイプ</param>
	/// <param name="default_idling">待機アニメの名前</param>
	public virtual void CreateAnimationModel(
		GameObject prefab,
		string model_type,
		string default_idling,
        CompleteAnimationModel end_action)
	{
		// Cleared before the coroutine starts so that IsCreateModel reads false for all the frames
		// the load takes.
		m_is_create_model = false;
        // The coroutine runs through aeCoroutine, so this method returns before the model exists;
        // callers wait for end_action or poll IsCreateModel.
        aeCoroutine.Execution(CallCreateAnimationModel(prefab, model_type, default_idling, end_action));
	}
    /// <summary>
    /// Creation coroutine: optional clip download, a wait, prefab setup, motion controller setup,
    /// ready flag, then the callback.
    /// </summary>
    private IEnumerator CallCreateAnimationModel(
		GameObject prefab,
		string model_type,
		string default_idling,
        CompleteAnimationModel end_action)
	{
		// アニメーションクリップデータのキャッシュ
		if( default_idling != null && default_idling.Length != 0
			) {
			// Only a non-null, non-empty idle name triggers a download; the clip is read back from
			// the cache after the wait below.
			AppAnimationAsset.DownloadAndCacheAnimation( eAnimationAssetType.Body, model_type, default_idling, false, null );
		}
        // This waits on the manager as a whole, not on this one request, so any other pending
        // download also delays creation; it yields once per frame.
        while (!AppAssetBundleManager.IsLoadComplete())
        {
            yield return null;
        }

		// モデルの初期化
		base.Initialize( prefab );
		
		// モデルタイプ
		m_modeltype = model_type;

		// モーション
		var anim = m_game_object.GetComponent<Animator>();
		// Turns off root motion, so the clips do not move the object's transform.
		anim.applyRootMotion = false;	
		// Same test as before the download; without an idle name m_motion_controller is left
		// untouched, which is null for a new model, and later play calls then find no clip.
		if( default_idling != null && default_idling.Length != 0
			) {
			// アニメーションクリップ
			var clip = AppAnimationAsset.GetAnimation( eAnimationAssetType.Body, model_type, default_idling );
			// モーションコントローラ
			var line_controller = aeResource.Load<RuntimeAnimatorController>( "MotionController/GenericController" );
			// モーション初期化
			m_motion_controller = new AppMotionController( anim, clip, line_controller );
		}
		
		// Set before end_action runs, so the callback already sees IsCreateModel as true.
		m_is_create_model = true;
		
        if (end_action != null)
        {
            end_action(this);
        }
	}
	
	/// <summary>
	/// 待機アニメ再生(リプレイ可能)
	/// </summary>
	/// <param name="idling_name">待機アニメの名前</param>
	public void PlayIdling( string idling_name )
	{
		// The clip is null when there is no motion controller or no such clip; Unity's
		// Object-to-bool test fails for null, so the call is skipped.
		var clip = this.GetAnimationClip(idling_name);
		if (clip)
		{
			m_motion_controller.PlayIdling(clip, true);
		}
	}

	/// <summary>
	/// 待機アニメ再生
	/// リプレイ判断
	/// </summary>
	/// <param name="idling_name">待機アニメの名前</param>
	/// <param name="idling_blend">待機アニメの補間時間</param>
    public void PlayIdling(string idling_name, float idling_blend)
	{
		var clip = this.GetAnimationClip( idling_name );
		if (clip)
		{
			m_motion_controller.PlayIdling( clip, idling_blend, true );
		}
		else {
			// Only this overload logs a missing clip; the other play methods ignore one silently.
			aeDebug.Warning( new object[] { "AnimationClip not found ->"+idling_name } );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	public void PlayReaction(string reaction_name)
	{
		var clip = this.GetAnimationClip( reaction_name );
		if (clip)
		{
			// Passes no end callback.
			m_motion_controller.PlayReaction( clip, null );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
	public void PlayReaction(
		string reaction_name,
		AppMotionController.ReactionEnd end_action )
	{	
		var clip = this.GetAnimationClip( reaction_name );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, end_action );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
    public void PlayReaction(string reaction_name, float exit_time,
		AppMotionController.ReactionEnd end_action)
	{	
		var clip = this.GetAnimationClip( reaction_name );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, exit_time, end_action );
		}
	}

	/// <summary>
	/// リアクションアニメ再生(待機アニメループ無し)
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="next_idling">次に再生する待機アニメの名前</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
    public void PlayReaction(string reaction_name, string next_idling, 
		AppMotionController.ReactionEnd end_action)
	{
		var clip = this.GetAnimationClip( reaction_name );
		// The next idle clip is looked up on its own and may be null; only the reaction clip is
		// checked before the call.
		var ni_clip = this.GetAnimationClip( next_idling );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, ni_clip, end_action );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生(待機アニメループ無し、セミ自動エグジットタイム)
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="next_idling">次に再生する待機アニメの名前</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
	public void PlayReaction(string reaction_name, string next_idling, float exit_time, 
		AppMotionController.ReactionEnd end_action)
	{
		var clip = this.GetAnimationClip( reaction_name );
		var ni_clip = this.GetAnimationClip( next_idling );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, ni_clip, exit_time, end_action );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生(待機アニメループ無し)
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="next_idling">次に再生する待機アニメの名前</param>
	/// <param name="reaction_blend">リアクションアニメの補間時間</param>
	/// <param name="idling_blend">待機アニメの補間時間</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
    public void PlayReaction(string reaction_name, string next_idling,
		float reaction_blend, 
		float idling_blend, 
		AppMotionController.ReactionEnd end_action)
	{
		var clip = this.GetAnimationClip( reaction_name );
		var ni_clip = this.GetAnimationClip( next_idling );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, ni_clip, reaction_blend, idling_blend, end_action );
		}
	}
	
	/// <summary>
	/// リアクションアニメ再生(待機アニメループ無し、セミ自動エグジットタイム)
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="next_idling">次に再生する待機アニメの名前</param>
	/// <param name="exit_time">リアクションアニメのエグジットタイム</param>
	/// <param name="reaction_blend">リアクションアニメの補間時間</param>
	/// <param name="idling_blend">待機アニメの補間時間</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
    public void PlayReaction(string reaction_name,
		string next_idling,
		float exit_time,
		float reaction_blend,
		float idling_blend,
		AppMotionController.ReactionEnd end_action)
	{
		var clip = this.GetAnimationClip( reaction_name );
		var ni_clip = this.GetAnimationClip( next_idling );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, ni_clip, exit_time, reaction_blend, idling_blend, end_action );
		}
	}
	/// <summary>
	/// リアクションアニメ再生(待機アニメループ無し、待機アニメ再生可能、セミ自動エグジットタイム)
	/// </summary>
	/// <param name="reaction_name">リアクションアニメ</param>
	/// <param name="next_idling">次に再生する待機アニメの名前</param>
	/// <param name="exit_time">リアクションアニメのエグジットタイム</param>
	/// <param name="reaction_blend">リアクションアニメの補間時間</param>
	/// <param name="idling_blend">待機アニメの補間時間</param>
	/// <param name="end_action">リアクション終了時のコールバック関数</param>
    public void PlayReaction(
		string reaction_name, 
		string next_idling, 
		bool is_playidling,
		float exit_time,
		float reaction_blend,
		float idling_blend,
		AppMotionController.ReactionEnd end_action )
	{
		var clip = this.GetAnimationClip( reaction_name );
		var ni_clip = this.GetAnimationClip( next_idling );
		if (clip)
		{
			m_motion_controller.PlayReaction( clip, ni_clip, is_playidling, exit_time, reaction_blend, idling_blend, end_action );
		}
	}

	/// <summary>
	/// モーション名でアニメーションクリップ取得
	/// </summary>
	/// <param name="name">モーションの名前</param>
	/// <returns>アニメーションクリップ</returns>
	private AnimationClip GetAnimationClip( string name )
	{
		// With no controller this returns null, so every play method skips its controller call
		// instead of dereferencing null.
		if (m_motion_controller == null)
		{
			return null;
		}
		// Looks up body clips under the model type stored at creation; for example, a name absent
		// for that type yields null.
		return AppAnimationAsset.GetAnimation( eAnimationAssetType.Body, m_modeltype, name );
	}
	
	/// <summary>
	/// アニメーションコントローラ取得
	/// </summary>
	/// <returns>アニメーションコントローラ</returns>
	public AppMotionController GetMotionController()
	{
		// Returns null before creation with an idle name, or after ReleaseMotionController.
		return m_motion_controller;
	}
	
	/// <summary>
	/// プロセス一時停止化
	/// 初期化処理用
	/// </summary>
	public override void PauseInitializeProcess()
	{
		if (m_motion_controller != null)
		{
			// Stops motion while the pause runs; PauseTerminateProcess resumes it, so the two
			// calls are meant to come in pairs.
			m_motion_controller.StopMotion();
		}
		base.PauseInitializeProcess();
	}
	
	/// <summary>
	/// プロセス一時停止化
	/// 終了化処理用
	/// </summary>
	public override void PauseTerminateProcess()
	{
		if (m_motion_controller != null)
		{
			m_motion_controller.ResumMotion();
		}
		base.PauseTerminateProcess();
	}

	/// <summary>
	/// アニメーションコントローラの解放
	/// </summary>
	public void ReleaseMotionController()
	{
		if (m_motion_controller != null)
		{
			// The field is cleared after release, so later play calls do nothing and Release does
			// not release the controller a second time.
			m_motion_controller.Release();
			m_motion_controller = null;
		}
	}
	
	/// <summary>
	/// モデル生成完了フラグ
	/// </summary>
	public bool IsCreateModel()
	{
		return m_is_create_model;
	}
	
	/// <summary>
	/// モデルタイプ取得
	/// </summary>
    public string GetModelType()
    {
        return m_modeltype;
    }

	/// <summary>
	/// 解放
	/// </summary>
	public override void Release()
	{
		if (m_motion_controller != null)
		{
			// Releases any controller still held; the base Release then deletes the game object.
			m_motion_controller.Release();
		}
		
		base.Release();
	}	
	
}
