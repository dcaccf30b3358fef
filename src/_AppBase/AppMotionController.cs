/*
 * Drives an Animator whose controller must hold a state and a float parameter both named Idling,
 * blending two idle clip slots, plus a DummyReaction1 state. Clips are swapped in at run time by
 * wrapping the current controller in a new AnimatorOverrideController, keyed by the name of the
 * clip that slot holds now. The idle slots act as a double buffer: a new clip goes into the slot
 * not in use, and the Idling parameter moves toward that slot's index. Every Play call first
 * aborts all running routines, then starts one through aeCoroutine, alternating two stored
 * handles.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// モーションの 更新を行います.
/// </summary>
public class AppMotionController
{
/////定数定義
    private const string	IDLING_STATE		= "Idling";			// 共通の待機アニメーション用ステート名
    public const float 		IDLING_BLEND		= 0.2f;				// 待機ステートへのフェード時間
    public const float		REACTION_BLEND		= 0.1f;				// リアクションステートへのフェード時間
    public const float 		EXIT_TIME			= 0.8f;				// 終了時間
    
/////変数定義
	private Animator		m_animator;									// アクセス用のアニメーター
	/// <summary>
	/// Tracks the clip now in each idle slot; this is needed because each new override is keyed by
	/// that clip's name, not by the original dummy name.
	/// </summary>
	private string[]		m_idling_name;								// 待機アニメーション用ステート名
	/// <summary>
	/// Index of the active idle slot, 0 or 1, which is also the value the Idling parameter moves
	/// toward.
	/// </summary>
	private int				m_idling_index;								// 待機アニメーション用ステート番号
	private string			m_reaction_name;							// リアクションアニメーション用ステート名
	private readonly string[]	DUMMY_IDLING_NAME	= new string[]{		// 待機アニメーション用ダミークリップ名
		"DummyIdling1",
		"DummyIdling2",
	};
	private readonly string	DUMMY_REACTION_NAME	= "DummyReaction1";	// リアクションアニメーション用ダミークリップ名
	
	//コルーチン管理
	private int				m_idling_coroutine_id;									// 待機モーションコルーチンID
	/// <summary>
	/// Two handles per kind, written alternately by the id fields, which flip between 0 and 1 after
	/// each start.
	/// </summary>
	private aeCoroutine[]	m_idling_coroutine;										// 待機モーションコルーチン
	private int				m_reaction_coroutine_id;								// リアクションモーションコルーチンID
	private aeCoroutine[]	m_reaction_coroutine;									// リアクションモーションコルーチン
    
////関数定義
// デリゲートの宣言
    public delegate void ReactionEnd(AppMotionController instance);
//設定
    /// <summary>
    /// 初期化を行う
    /// </summary>
    public AppMotionController(Animator animator, AnimationClip idling_clip, RuntimeAnimatorController controller)
    {
        m_animator      = animator;
        // The controller must be assigned before SetIdlingClip reads it back to build an override.
        m_animator.runtimeAnimatorController = controller;
        
        m_idling_name   = new string[DUMMY_IDLING_NAME.Length];
        for (int i = 0; i < DUMMY_IDLING_NAME.Length; ++i)
        {
            m_idling_name[i] = DUMMY_IDLING_NAME[i];
        }
        // 待機モーション
        m_idling_index  = 1;
        // リアクションモーション
        m_reaction_name = DUMMY_REACTION_NAME;
        
        m_idling_coroutine_id   = 0;
        m_idling_coroutine      = new aeCoroutine[2];
        m_reaction_coroutine_id = 0;
        m_reaction_coroutine    = new aeCoroutine[2];
        
        // 待機モーションクリップ
        SetIdlingClip(idling_clip);
        // 待機モーションへ
        m_animator.SetFloat(IDLING_STATE, m_idling_index);
        // The index starts at 1, so SetIdlingClip flips it to 0 and writes the clip into slot 0.
        // For a clip named Walk the names become [Walk, DummyIdling2], and the parameter was just
        // set to 0.
        m_animator.CrossFade(IDLING_STATE, IDLING_BLEND, 0, idling_clip.length);
    }
    /// <summary>
    /// 指定したアニメーションをループ再生開始
    /// </summary>
    public void PlayIdling(AnimationClip clip, bool blend_change){
        PlayIdling(clip, IDLING_BLEND, blend_change);
    }
    /// <summary>
    /// 指定したアニメーションをループ再生開始
    /// </summary>
    public void PlayIdling(AnimationClip clip, float blend, bool blend_change){
        // Clamped first; in CallIdling the same value is both the crossfade time and the parameter
        // step per frame.
        blend = BlendRange(blend);
        CancelCoroutine();
        var coroutine           = CallIdling(clip, blend, blend_change);
        m_idling_coroutine[m_idling_coroutine_id] = aeCoroutine.PlayCoroutine( m_idling_coroutine[m_idling_coroutine_id], coroutine );
        // Flips the handle slot so the next start does not reuse the handle just stored.
        m_idling_coroutine_id  = m_idling_coroutine_id==0 ? 1 : 0;
    }
    private IEnumerator CallIdling(AnimationClip clip, float blend, bool blend_change)
	{
        if( m_animator==null ) yield break;
        
		// The index from before any swap, which is where the ramp starts.
		float value = m_idling_index;
		// If the clip already sits in the active slot, nothing is swapped and the state is only
		// crossfaded again.
		if (m_idling_name[m_idling_index] != clip.name)
		{
			SetIdlingClip(clip);
		}
		else
		{
			// 再度再生
			m_animator.CrossFade(IDLING_STATE, blend);
			yield break;
		}
		// Ramps the parameter toward the new index by blend each frame; with blend 0.2, going from
		// 0 toward 1 takes about five frames.
		if (blend_change)
		{
			m_animator.CrossFade(IDLING_STATE, blend);
			if (m_idling_index == 0)
			{	// 減算
				while (value > 0)
				{
					value -= blend;
					m_animator.SetFloat(IDLING_STATE, value);
					yield return null;
				}
			}
			else
			{	// 加算
				while (value < 1)
				{
					value += blend;
					m_animator.SetFloat(IDLING_STATE, value);
					yield return null;
				}
			}
		}
		else
		{
			// Without blend_change, the parameter jumps straight to the new slot.
			m_animator.SetFloat(IDLING_STATE, m_idling_index);
			m_animator.CrossFade(IDLING_STATE, blend);
		}
	}
    /// <summary>
    /// 指定したアニメーションを実行
    /// 最後に待機モーションに戻る
    /// </summary>
    public void PlayReaction(AnimationClip reaction, ReactionEnd end_action){
        // These overloads fill in defaults down to the last one: reaction blend 0.1, idle blend
        // 0.2, exit time 0.8, and a return to idle.
        PlayReaction(reaction, null, REACTION_BLEND, IDLING_BLEND, end_action);
    }
    public void PlayReaction(AnimationClip reaction, float exit_time, ReactionEnd end_action){
        PlayReaction(reaction, null, exit_time, REACTION_BLEND, IDLING_BLEND, end_action);
    }
    public void PlayReaction(AnimationClip reaction, AnimationClip next_idling, ReactionEnd end_action){
        PlayReaction(reaction, next_idling, REACTION_BLEND, IDLING_BLEND, end_action);
    }
    public void PlayReaction(AnimationClip reaction, AnimationClip next_idling, float exit_time, ReactionEnd end_action){
        PlayReaction(reaction, next_idling, exit_time, REACTION_BLEND, IDLING_BLEND, end_action);
    }
    public void PlayReaction(AnimationClip reaction, AnimationClip next_idling, float reaction_blend, float idling_blend, ReactionEnd end_action){
        PlayReaction(reaction, next_idling, EXIT_TIME, reaction_blend, idling_blend, end_action);
    }
    public void PlayReaction(AnimationClip reaction, AnimationClip next_idling, float exit_time, float reaction_blend, float idling_blend, ReactionEnd end_action){
        PlayReaction(reaction, next_idling, true, exit_time, reaction_blend, idling_blend, end_action);
    }
    public void PlayReaction(AnimationClip reaction, AnimationClip next_idling, bool is_playidling, float exit_time, float reaction_blend, float idling_blend, ReactionEnd end_action){
        
        reaction_blend      = BlendRange(reaction_blend);
        idling_blend        = BlendRange(idling_blend);
        
        // Aborts all idle and reaction routines, so a new reaction interrupts any motion change in
        // progress.
        CancelCoroutine();
        var coroutine       = CallReaction(reaction, next_idling, is_playidling, exit_time, reaction_blend, idling_blend, end_action);
        m_reaction_coroutine[m_reaction_coroutine_id]   = aeCoroutine.PlayCoroutine( m_reaction_coroutine[m_reaction_coroutine_id], coroutine );
        m_reaction_coroutine_id  = m_reaction_coroutine_id==0 ? 1 : 0;
        
    }
    private IEnumerator CallReaction(AnimationClip reaction, AnimationClip next_idling, bool is_playidling, float exit_time, float reaction_blend, float idling_blend, ReactionEnd end_action){
        if( m_animator==null ) yield break;
        
		// Saved because installing the next idle clip flips the slot index; writing the value back
		// keeps the current idle blend from jumping.
		float idli_value = m_animator.GetFloat(IDLING_STATE);
		SetReactionClip(reaction);
		// When is_playidling is false, the next idle clip is not installed.
		if (is_playidling && next_idling != null)
		{
			if (m_idling_name[m_idling_index] != next_idling.name)
			{	// 次のアイドリングを設定
				SetIdlingClip(next_idling);
			}
		}
		m_animator.SetFloat(IDLING_STATE, idli_value);
		if (is_playidling)
		{
			// During a crossfade the current state info still reports the previous state, so the
			// loop below waits until the reaction state becomes current before timing it.
			m_animator.CrossFade(DUMMY_REACTION_NAME, reaction_blend);
			
			// リアクションモーション開始待ち
			while (!m_animator.GetCurrentAnimatorStateInfo(0).IsName(DUMMY_REACTION_NAME))
				yield return null;
		}
		else
		{
			// Play switches at once with no crossfade.
			m_animator.Play(DUMMY_REACTION_NAME);
		}
		// 指定位置まで待機
		while (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= exit_time)
		{
			if (is_playidling)
			{
				// Once the reaction's normalized time passes idling_blend, 0.2 by default, the
				// parameter moves to the new idle slot while the reaction hides it, ready for the
				// return.
				if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > idling_blend)
				{
					m_animator.SetFloat(IDLING_STATE, m_idling_index);
				}
			}
				
			yield return null;
		}
		if (is_playidling)
		{
			if( next_idling != null ){
				// next_idling was installed above, so CallIdling finds it in the active slot and
				// only crossfades back.
				PlayIdling(next_idling, idling_blend, false);
			} else {
				m_animator.CrossFade(IDLING_STATE, idling_blend);
			}
		}
        
        // コールバック
        if (end_action != null) end_action(this);
    }
    /// <summary>
    /// フェードの入感秒を0.1秒以上、0.9秒以下に調整（0.1秒以下だと挙動しない不具合の回避）
    /// </summary>
    private float BlendRange(float blend){
        // Clamps to the range 0.1 to 0.9, using REACTION_BLEND as the floor; 0.05 becomes 0.1 and
        // 1.5 becomes 0.9.
        if (blend < REACTION_BLEND) blend = REACTION_BLEND;
        if (blend > 0.9f) blend = 0.9f;
        return blend;
    }
    /// <summary>
    /// ステートクリップの設定
    /// </summary>
    private void SetIdlingClip(AnimationClip clip)
    {
        // If the active slot already holds the clip, nothing changes. Otherwise the index flips,
        // and a new override is built only if the other slot also lacks the clip, so switching
        // back to the previous idle clip reuses its slot.
        if (m_idling_name[m_idling_index] != clip.name)
        {
            if(m_idling_index==0){
                m_idling_index  = 1;
            }else{
                m_idling_index  = 0;
            }
            if (m_idling_name[m_idling_index] != clip.name)
            {
                AnimatorOverrideController newController = new AnimatorOverrideController();
                // Wrapping the current controller keeps earlier overrides, so the key must be the
                // name of the clip the slot holds now.
                newController.runtimeAnimatorController = m_animator.runtimeAnimatorController;
                newController[m_idling_name[m_idling_index]]    = clip;
                m_idling_name[m_idling_index]                   = clip.name;
                m_animator.runtimeAnimatorController            = newController;
            }
        }
    }
    private void SetReactionClip(AnimationClip clip)
    {
        AnimatorOverrideController newController = new AnimatorOverrideController();
        newController.runtimeAnimatorController = m_animator.runtimeAnimatorController;
        // The reaction slot is overridden on every call, even for the same clip, and its recorded
        // name is updated for the next call.
        newController[m_reaction_name]  = clip;
        m_reaction_name                 = clip.name;
        m_animator.runtimeAnimatorController = newController;
    }
//取得
    public float GetTime(){
        // These getters use the animator without a null check, so they must not be called after
        // Release.
        return m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }
    public Transform GetBone(HumanBodyBones bone_type){
        return m_animator.GetBoneTransform(bone_type);
    }
    public bool IsIdling(){
        return m_animator.GetCurrentAnimatorStateInfo(0).IsName(IDLING_STATE);
    }
//コントロール
	//モーション停止
	public void StopMotion(){
		if(m_animator){
			// ResumMotion sets the speed back to 1, not to any speed that was set before
			// StopMotion.
			m_animator.speed = 0;
		}
	}
	
	//モーション再開
	public void ResumMotion(){
		if(m_animator){
			m_animator.speed = 1;
		}
	}
	//全てのコルーチンのキャンセル
	public void CancelCoroutine(){
		for( int i=0; i<m_idling_coroutine.Length; i++ ){
			if(m_idling_coroutine[i]) m_idling_coroutine[i].Abort();
		}
		for( int i=0; i<m_reaction_coroutine.Length; i++ ){
			if(m_reaction_coroutine[i]) m_reaction_coroutine[i].Abort();
		}
	}
	//全てのコルーチンの削除
	public void Release(){
        // Clearing the animator first makes any routine that starts afterwards exit at its null
        // check.
        m_animator  = null;
		CancelCoroutine();
		for( int i=0; i<m_idling_coroutine.Length; i++ ){
			// Handles are deleted only after CancelCoroutine has aborted them.
			if(m_idling_coroutine[i]) m_idling_coroutine[i].Delete();
		}
		for( int i=0; i<m_reaction_coroutine.Length; i++ ){
			if(m_reaction_coroutine[i]) m_reaction_coroutine[i].Delete();
		}
	}
}
