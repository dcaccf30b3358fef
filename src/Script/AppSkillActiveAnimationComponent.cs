/*
 * Animates skill buttons: the chosen one jumps up on physics while fading out, with a charge
 * effect following, and later drops back while fading in, reporting the end through a callback.
 * Awake gathers the tween, rigidbody and transform of the Button object under each child of pos,
 * and leaves the component disabled. StartSkillActive and StartSkillActiveEnd enable Update, which
 * disables it when each phase finishes. StartSkillActiveEnd reuses the index from
 * StartSkillActive, and the weapon manager must be set before the end phase or SetStartState reads
 * the selected index.
 */
using UnityEngine;

public class AppSkillActiveAnimationComponent : aeMonoBehaviourBase {

	private const string ACTION_BALL_PREFAB_PATH = "2D/Effect/Prefab/EF_Skill_SkillCharge";

	public delegate void OnButtonAnimationEndDelegate();
	
	private enum eSkillAnimationState{
		Active,
		ActiveEnd,
	}
	// ===========================================================
	public	int JUMP_HEIGHT = 100;			// ジャンプの高さ
	public	float JUMP_POWER = 100f;
	public	float SELECT_HEIGHT = 16f;			// 選択時にあがっている位置
	
	private AppTweenAlpha[]	m_tween_alpha;
	private Rigidbody[]		m_rigid_bodyes;
	private Transform[]		m_transes;
	private int				m_index;
	private eSkillAnimationState			m_state;
	
	private AppWeaponManagerInterface		m_weapon_manager_interface;
	private Transform						m_action_ball_trans;
	private OnButtonAnimationEndDelegate	m_button_animation_end;

	private float[]							m_pause_alpha;
	private Vector3[]						m_pause_velocity;
	private ParticleSystem[]				m_particles;
	private GameObject						m_action_ball;
	private bool							m_is_hiddened;
	// ===========================================================

	private void Awake(){
		GameObject pos = aeGameObject.GetObjectChild( gameObject, "pos" );
		Transform trans = pos.transform;
		m_tween_alpha = new AppTweenAlpha[ trans.childCount ];
		m_rigid_bodyes = new Rigidbody[ trans.childCount ];
		m_transes = new Transform[ trans.childCount ];
		for( int i = 0; i < trans.childCount; ++i ){
			GameObject button_object = aeGameObject.GetObjectChild( trans.GetChild( i ).gameObject, "Button" );
			m_tween_alpha[i] = aeGameObject.GetComponent<AppTweenAlpha>( button_object );
			m_rigid_bodyes[i] = aeGameObject.GetComponent<Rigidbody>( button_object );
			m_transes[i] = m_rigid_bodyes[i].transform;
		}

		// とりあえずElementはもっておくが、処理は行わない
		if( enabled ){
			enabled = false;
		}

		// 球体生成
		m_action_ball = aeResource.Load<GameObject>( ACTION_BALL_PREFAB_PATH, true );
		m_particles = m_action_ball.GetComponentsInChildren<ParticleSystem>();
		m_action_ball.SetActive( false );
		// The charge effect is parented under pos and stays hidden until a jump starts.
		aeGameObject.AddChild( pos, m_action_ball );
		m_action_ball_trans = m_action_ball.transform;
		m_action_ball_trans.localScale = Vector3.one;

		// One slot per button for SetPauseStatus to save alpha and velocity.
		m_pause_alpha = new float[ m_tween_alpha.Length ];
		m_pause_velocity = new Vector3[ m_tween_alpha.Length ];
	}
				
	public void SetWeaponManagerInterface( AppWeaponManagerInterface weapon_manager ){
		m_weapon_manager_interface = weapon_manager;
	}
	
	public void StartSkillActive( int index ){
		m_state = eSkillAnimationState.Active;
		enabled = true;
		m_index = index;
		// Gravity stays on during the rise, so the force must carry the button past JUMP_HEIGHT
		// for the Active phase to finish.
		m_rigid_bodyes[m_index].useGravity = true;
		m_rigid_bodyes[m_index].AddForce( Vector3.up * JUMP_POWER );
		// 球体のセット
		m_action_ball_trans.parent = m_transes[index].parent;
		m_action_ball_trans.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Starts the drop at JUMP_HEIGHT with gravity and a small downward velocity;
	/// button_animation_end runs once the button falls below 0.
	/// </summary>
	public void StartSkillActiveEnd( OnButtonAnimationEndDelegate button_animation_end ){
		m_state = eSkillAnimationState.ActiveEnd;
		enabled = true;
		Vector3 pos = m_transes[m_index].localPosition;
		pos.y = JUMP_HEIGHT;
		m_transes[m_index].localPosition = pos;
		m_rigid_bodyes[m_index].velocity = new Vector3( 0f, -1f, 0f );
		m_rigid_bodyes[m_index].useGravity = true;
		m_tween_alpha[m_index].gameObject.SetActive( true );
		m_button_animation_end = button_animation_end;
	}

	/// <summary>
	/// Raises the selected button to SELECT_HEIGHT and sets the rest to 0; an index out of range
	/// lowers all of them.
	/// </summary>
	public void SetSelect( int select_index ){
		for( int i = 0; i < m_transes.Length; ++i ){
			Vector3 pos = m_transes[i].localPosition;
			pos.y = ( i == select_index ) ? SELECT_HEIGHT : 0f;
			m_transes[i].localPosition = pos;
		}
	}

	/// <summary>
	/// Resets every button to full alpha, no motion and active, then reapplies selection heights
	/// and hides the charge effect.
	/// </summary>
	public void SetStartState(){
		for( int i = 0; i < m_transes.Length; ++i ){
			m_tween_alpha[i].ALPTHA = 1f;
			m_rigid_bodyes[i].useGravity = false;
			m_rigid_bodyes[i].velocity = Vector3.zero;
			m_rigid_bodyes[i].gameObject.SetActive( true );
		}
		SetSelect( m_weapon_manager_interface.GetSelectIndex() );
		enabled = false;
		m_action_ball_trans.gameObject.SetActive( false );
	}
	
	void Update(){
		switch( m_state ){
		case eSkillAnimationState.Active:
			if( m_transes[ m_index ].localPosition.y > JUMP_HEIGHT ){
				m_tween_alpha[m_index].ALPTHA = 0f;
				Vector3 pos = m_transes[ m_index ].localPosition;
				pos.y = JUMP_HEIGHT;
				m_transes[ m_index ].localPosition = pos;
				
				// ジャンプ終了。これから降りてくる
				m_rigid_bodyes[ m_index ].useGravity = false;
				m_rigid_bodyes[ m_index ].velocity = Vector3.zero;
				
				// 動作の終了
				enabled = false;
			} else {
				// The fade follows height: with JUMP_HEIGHT 100, y = 50 gives alpha 0.5, falling
				// to 0 at the top.
				m_tween_alpha[m_index].ALPTHA = 1f - m_transes[ m_index ].localPosition.y / JUMP_HEIGHT;
				// 球体の移動
				m_action_ball_trans.localPosition = m_transes[ m_index ].localPosition;
			}
			break;
		case eSkillAnimationState.ActiveEnd:
			// The drop ends only once y goes below 0; on the way down the same formula brings
			// alpha back toward 1.
			if( m_transes[ m_index ].localPosition.y < 0 ){
				m_tween_alpha[m_index].ALPTHA = 1f;
				m_rigid_bodyes[ m_index ].useGravity = false;
				m_rigid_bodyes[ m_index ].velocity = Vector3.zero;
				// ボタンの座標を戻し、当たり判定したを戻す
				SetSelect( m_weapon_manager_interface.GetSelectIndex() );
				// 動作の終了
				enabled = false;
				// 球体の消去
				m_action_ball_trans.gameObject.SetActive( false );
				// イベント終了を送信
				if( m_button_animation_end != null ){
					m_button_animation_end();
				}
			} else {
				m_tween_alpha[m_index].ALPTHA = 1f - m_transes[ m_index ].localPosition.y / JUMP_HEIGHT;
				m_action_ball_trans.localPosition = m_transes[ m_index ].localPosition;
			}
			break;
		}
	}
	
	public override void OnDestroy (){
		base.OnDestroy ();

		m_tween_alpha = null;
		m_rigid_bodyes = null;
		m_transes = null;
		m_weapon_manager_interface = null;
		m_action_ball_trans = null;
	}

	/// <summary>
	/// Must follow SetPauseStatus, since it restores the alpha and velocity saved there, and
	/// re-shows the charge effect only if the pause hid it.
	/// </summary>
	public void SetResumeStatus(){
		for( int i = 0; i < m_transes.Length; ++i ){
			m_tween_alpha[i].ALPTHA = m_pause_alpha[i];
			m_rigid_bodyes[i].velocity = m_pause_velocity[i];
		}

		for( int i = 0; i < m_particles.Length; ++i ){
			m_particles[i].Simulate( 0f );
		}

		if( m_is_hiddened ){
			m_action_ball.SetActive( true );
			m_is_hiddened = false;
		}
	}
	
	/// <summary>
	/// Saves each button's alpha and velocity, then makes it fully opaque and stops it. It also
	/// pauses the particles and hides a shown charge effect, noting that in m_is_hiddened.
	/// </summary>
	public void SetPauseStatus(){
		for( int i = 0; i < m_transes.Length; ++i ){
			m_pause_alpha[i] = m_tween_alpha[i].ALPTHA;
			m_tween_alpha[i].ALPTHA = 1f;
			m_pause_velocity[i] = m_rigid_bodyes[i].velocity;
			m_rigid_bodyes[i].velocity = Vector3.zero;
		}

		for( int i = 0; i < m_particles.Length; ++i ){
			m_particles[i].Pause();
		}

		if( m_action_ball.activeSelf ){
			m_action_ball.SetActive( false );
			m_is_hiddened = true;
		}
	}
}
