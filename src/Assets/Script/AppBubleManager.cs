/*
 * Drives bubble throwing. Each frame Execution checks in-flight bubbles for character hits, runs a
 * small state machine and returns finished bubbles to their pools. Touches are merged into one
 * screen point and routed to TouchStart, TouchMove or TouchRelease. These get a standby bubble
 * from the weapon manager and, depending on the weapon's throw mode, launch it into
 * m_active_buble_list. Each bubble carries a throw effect object taken from m_throw_bubles, which
 * goes back to that pool when the bubble is deleted. The weapon manager, camera and character must
 * be set before input is accepted, since UpdateInput, HitCharacter and ThrowBuble use them without
 * null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using aeUnityEngine;

public class AppBubleManager : aeObjectTask {

	/// <summary>
	/// States of the per-frame machine in Execution. InputWait accepts touches. CreateWait counts
	/// down m_create_wait_frame frames, then passes through Create back to InputWait. DeleteAll
	/// clears every bubble once and returns to InputWait. StandByWait and Reset do nothing there.
	/// </summary>
	public enum eBubleManagerStatus{
		StandByWait,
		InputWait,
		Reset,
		CreateWait,
		Create,
		DeleteAll,
	}
	// ===========================================================
	private const string	MASTER_OBJECT_NAME = "__AppBubleManager";
	private const string	THROW_BUBLE_PREFAB_PATH = "2D/Effect/Prefab/old/EF_Buble";
	public const string		BUBLE_LAYER_NAME = "Buble";
	/// <summary>
	/// Public so bubble classes can compare against it; AppDirectBuble deletes a bubble that has
	/// already hit once its travel plus start depth passes this value.
	/// </summary>
	public const float		DELETE_POINT = 40f;
	/// <summary>
	/// Height of the bottom button area in viewport units; the constructor converts it to screen
	/// pixels in m_input_height.
	/// </summary>
	private const float		UNDER_BUTTON_HEIGHT = 140f;
	private const int		START_ON_CLEATE_THROW_BUBLE = 10;
	// ===========================================================
	private eBubleManagerStatus			m_manager_state;
	/// <summary>
	/// Bubble being aimed but not yet thrown, at most one at a time; it is null between a throw and
	/// the next touch that creates one.
	/// </summary>
	private AppBaseBuble				m_standby_buble;
	private List<AppBaseBuble>			m_active_buble_list;
	private int							m_create_wait_frame;
	private float						m_create_wait_time;
	private AppCharacter				m_target_character;
	private float						m_hit_buble_size;
	private float						m_touch_stationary_time;
	private GameObject					m_game_object;
	private AppWeaponManagerInterface	m_weapon_manager;
	protected aeUIButtonComponent[]		m_dont_input_on_press_buttons;
	private Transform					m_camera_transform;
	private int							m_input_height;			// 入力可能なY座標以上かのチェック用
	private GameObject					m_throw_buble_prefab;
	/// <summary>
	/// Pool of inactive throw effect objects. GetThrowBuble takes from the front, and DeleteList
	/// puts a deleted bubble's effect back.
	/// </summary>
	private List<GameObject>			m_throw_bubles;

	/// <summary>
	/// Particle start sizes written to the first four children of each throw effect as it is handed
	/// out, so a reused effect starts at the same sizes as a fresh one.
	/// </summary>
	private static readonly float[]		START_SIZE_LIST = new float[4]{ 1f, 0.4f, 0.1f, 0.1f };
	// ===========================================================

	public AppBubleManager(){
		// プレハブの読み込みと投げるエフェクトを9個生成
		m_throw_buble_prefab = aeResource.Load<GameObject>( THROW_BUBLE_PREFAB_PATH );
		m_throw_bubles = new List<GameObject>();
		// Each later copy is cloned from the previous one, so it already has the reset component
		// and is inactive; the loop adds nine objects to the pool.
		GameObject copy = aeGameObject.Copy( m_throw_buble_prefab );
		copy.AddComponent<AppResetParticleOnDisableComponent>();
		copy.SetActive( false );
		for( int i = 0; i < START_ON_CLEATE_THROW_BUBLE - 1; ++i ){
			copy.name = "__throw_buble";
			m_throw_bubles.Add( copy );

			copy = aeGameObject.Copy( copy );
		}

		m_game_object = aeGameObject.Create( MASTER_OBJECT_NAME );

		m_active_buble_list = new List<AppBaseBuble>();
		// Scales the button area to real screen pixels, e.g. 140 * 1920 / 960 = 280 when the
		// screen is twice the viewport height.
		m_input_height = (int)( UNDER_BUTTON_HEIGHT * aeScreen.GetHeight() / aeViewPort.GetScreenHeight() );
	}

	public void SetWeaponManagerInterface( AppWeaponManagerInterface weapon_manager ){
		m_weapon_manager = weapon_manager;
	}

	public void SetCameraTransform( Transform camera ){
		m_camera_transform = camera;
	}
	public void SetCharacter( AppCharacter target_character ){
		m_target_character = target_character;
	}

	public override void PauseInitializeProcess (){
		base.PauseInitializeProcess ();

		for( int i = 0; i < m_active_buble_list.Count; ++i ){
			m_active_buble_list[ i ].Pause();
		}
	}
	public override void PauseTerminateProcess (){
		base.PauseTerminateProcess ();

		for( int i = 0; i < m_active_buble_list.Count; ++i ){
			m_active_buble_list[ i ].Resume();
		}
	}

	/// <summary>
	/// Order matters: hit tests run first, then the state step, and deletions come last so flagged
	/// bubbles leave the list before the next frame. A wet bubble is skipped, but a failed raycast
	/// leaves it unwet, so it is tested again next frame.
	/// </summary>
	public override void Execution ()
	{
		// アニメーション終了時の処理
		for( int i = 0; i < m_active_buble_list.Count; ++i ){
			if( m_active_buble_list[i].IsWeted() )
				continue;

			if( m_active_buble_list[i].IsCharacterHit() ){
				m_active_buble_list[i].SetWeted( HitCharacter( m_active_buble_list[i] ) );
			}
		}

		switch( m_manager_state ){
		case eBubleManagerStatus.StandByWait:
			break;
		case eBubleManagerStatus.InputWait:
			// Touches are ignored while no weapon is active or while any registered button is
			// held, so pressing those buttons does not also throw.
			if( m_weapon_manager.IsWeaponActive() && !IsDontInputOnPressButtonsPress() ){
				UpdateInput();
			}
			break;
		case eBubleManagerStatus.CreateWait:
			m_create_wait_time += Time.deltaTime;
			// Converts the frame count to seconds at the target frame rate, e.g. 30 frames at 60
			// fps waits 0.5 seconds; the timer resets before moving on.
			if( m_create_wait_time >= (float)m_create_wait_frame / (float)Application.targetFrameRate ){
				m_create_wait_time = 0f;
				m_manager_state = eBubleManagerStatus.Create;
			}
			break;
		// Create only forwards to InputWait; no bubble is made here.
		case eBubleManagerStatus.Create:
			m_manager_state = eBubleManagerStatus.InputWait;
			break;
		case eBubleManagerStatus.DeleteAll:
			m_manager_state = eBubleManagerStatus.InputWait;
			DeleteALLBuble();
			break;
		}

		DeleteList();
	}

	/// <summary>
	/// For each bubble flagged for deletion, its throw effect returns to m_throw_bubles for reuse
	/// and the bubble itself goes to the weapon manager's cache.
	/// </summary>
	private void DeleteList(){
		for( int bubles = 0; bubles < m_active_buble_list.Count; ++bubles ){
			if( m_active_buble_list[bubles].IsDelete() ){
				m_throw_bubles.Add( m_active_buble_list[bubles].GetThrowBuble() );
				
				m_weapon_manager.AddCache( m_active_buble_list[bubles] );
				
				m_active_buble_list.RemoveAt( bubles );
			}
		}
	}
	
	/// <summary>
	/// Merges all touches into one gesture at their average position, e.g. (100,300) and (300,500)
	/// give (200,400). Start needs every touch in Start, release needs every touch ended or
	/// cancelled, and move needs any touch in Stay or Drag. Start wins over release, and release
	/// over move. A point below m_input_height is ignored.
	/// </summary>
	private void UpdateInput(){
		int touch_count = aeTouchManager.GetInstance().GetTouchCount();
		aeTouchManager.TouchData[] touch_data = aeTouchManager.GetInstance().GetTouchData();
		if( touch_count > 0 ){
			Vector2 pos = Vector2.zero;
			bool start = true;
			bool release = true;
			bool move = false;
			for( int i = 0; i < touch_count; ++i ){
				pos += touch_data[i].position;
				if( touch_data[i].status != aeTouchManager.eTouchState.Start )
					start = false;
				if( touch_data[i].status != aeTouchManager.eTouchState.End && touch_data[i].status != aeTouchManager.eTouchState.Cancel )
					release = false;
				if( touch_data[i].status == aeTouchManager.eTouchState.Stay || touch_data[i].status == aeTouchManager.eTouchState.Drag )
					move = true;
			}
			pos /= (float)touch_count;

			// 入力できる座標でない場合は何もしない
			if( pos.y < m_input_height )
				return;

			if( start ){
				TouchStart( pos );
			} else if( release ){
				TouchRelease( pos );
			} else if( move ){
				TouchMove( pos );
			}
		}
	}

	/// <summary>
	/// If the weapon manager refuses to create a bubble, nothing happens. DIRECT_TO_TAP_POINT
	/// throws at once at the tap point through TouchRelease. DIRECT_FROM_TAP_POINT only arms the
	/// throw, which TouchRelease later completes. Other modes leave the bubble in StandBy.
	/// </summary>
	public void TouchStart( Vector2 pos ){
		CreateStandByBuble( pos );
		
		if( m_standby_buble == null )
			return;
		
		switch( m_weapon_manager.GetThrowMode() ){
		case AppBubleData.eTHROU_MODE.DIRECT_TO_TAP_POINT:
			m_standby_buble.SetMoveStartPos( pos );
			m_standby_buble.PosUpdateModeChange( AppBaseBuble.eBubleStatus.Throw );
			TouchRelease( pos );
			break;
		case AppBubleData.eTHROU_MODE.DIRECT_FROM_TAP_POINT:
			m_standby_buble.SetMoveStartPos( pos );
			m_standby_buble.PosUpdateModeChange( AppBaseBuble.eBubleStatus.Throw );
			m_standby_buble.MoveToDragPos( pos );
			break;
		}
	}
	/// <summary>
	/// MACHINE_GUN throws on each call that finds a StandBy bubble. ThrowBuble clears
	/// m_standby_buble, so the next call creates a fresh one, and a held touch keeps firing as long
	/// as CanCreateBuble allows. DIRECT_FROM_TAP_POINT only drags an armed bubble.
	/// </summary>
	public void TouchMove( Vector2 pos ){
		CreateStandByBuble( pos );
		
		if( m_standby_buble == null )
			return;
		
		m_touch_stationary_time += Time.deltaTime;
		switch( m_weapon_manager.GetThrowMode() ){
		case AppBubleData.eTHROU_MODE.DIRECT_FROM_TAP_POINT:
			if( m_standby_buble.GetStatus() == AppBaseBuble.eBubleStatus.Throw ){
				m_standby_buble.MoveToDragPos( pos );
			}
			break;
		case AppBubleData.eTHROU_MODE.MACHINE_GUN:
			if( m_standby_buble.GetStatus() == AppBaseBuble.eBubleStatus.StandBy ){
				m_standby_buble.SetMoveStartPos( pos );
				m_standby_buble.SetReleasePos( pos );
				m_standby_buble.MoveToDragPos( pos );
				ThrowBuble( pos ); // 1回のタップで1つの弾が発射
			}
			break;
		}
	}
	/// <summary>
	/// Only the two direct modes throw here, and only once TouchStart has put the bubble in Throw
	/// status; a StandBy bubble stays pending.
	/// </summary>
	public void TouchRelease( Vector2 pos ){
		if( m_standby_buble == null )
			return;
		
		switch( m_weapon_manager.GetThrowMode() ){
		case AppBubleData.eTHROU_MODE.DIRECT_TO_TAP_POINT:
		case AppBubleData.eTHROU_MODE.DIRECT_FROM_TAP_POINT:
			if( m_standby_buble.GetStatus() == AppBaseBuble.eBubleStatus.Throw ){
				m_standby_buble.SetReleasePos( pos );
				ThrowBuble( pos );
			}
			break;
		}
	}
	
	/// <summary>
	/// Does nothing while a standby bubble exists. The active count lets the weapon manager cap
	/// bubbles in play; on refusal m_standby_buble stays null and callers return early.
	/// </summary>
	private void CreateStandByBuble( Vector2 pos ){
		if( m_standby_buble == null ){
			if( m_weapon_manager.CanCreateBuble( m_active_buble_list.Count )){
				m_standby_buble = m_weapon_manager.CreateBuble( m_game_object, m_target_character );
				m_standby_buble.SetThrowBuble( GetThrowBuble() );
				m_standby_buble.PosUpdateModeChange( AppBaseBuble.eBubleStatus.StandBy );
				m_standby_buble.MoveToDragPos( pos );
			}
		}
	}
	
	/// <summary>
	/// Prefers a pooled effect and activates it; with the pool empty, a new one is copied from the
	/// prefab with the same component and name.
	/// </summary>
	private GameObject GetThrowBuble(){
		GameObject buble_gameobject;
		if( m_throw_bubles.Count > 0 ){
			buble_gameobject = m_throw_bubles[0];
			buble_gameobject.SetActive( true );
			m_throw_bubles.RemoveAt( 0 );
		} else {
			buble_gameobject = aeGameObject.Copy( m_throw_buble_prefab );
			buble_gameobject.AddComponent<AppResetParticleOnDisableComponent>();
			buble_gameobject.name = "__throw_buble";
		}
		
		Transform ts = buble_gameobject.transform;
		for( int i = 0; i < START_SIZE_LIST.Length; ++i ){
			// Requires the effect to have at least four children with particle systems, one per
			// START_SIZE_LIST entry.
			ts.GetChild( i ).particleSystem.startSize = START_SIZE_LIST[ i ];
		}

		return buble_gameobject;
	}

	/// <summary>
	/// Casts from the camera toward the bubble, against the HitBox layer only, reaching 20% past
	/// it, e.g. 12 units for a bubble 10 units away. On a hit, the character reacts and gets wet
	/// using the collider's tag and the hit point, a splash plays there, and true lets Execution
	/// mark the bubble wet.
	/// </summary>
	public bool HitCharacter( AppBaseBuble buble ){
		Vector3 start_pos = m_camera_transform.position;
		Ray ray = new Ray( start_pos, Vector3.Normalize( buble.transform.position - start_pos ) );
		float distance = Vector3.Distance( buble.transform.position, start_pos ) * 1.2f;

		// チェック
		RaycastHit hit;
		if( Physics.Raycast( ray, out hit, distance, 1 << LayerMask.NameToLayer("HitBox") ) ){
			m_target_character.PlayCharacterReactionWithPlace( hit.collider.tag, hit.point );
			m_target_character.WetCharacter( hit.collider.tag, hit.point );
			// スプラッシュを再生
			aeEffectManager.Regist( aeEffectFileName.eList.SplashA, hit.point, Vector3.zero, Vector3.one );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hands the standby bubble to the weapon manager, sets its target distance, switches it to Fly
	/// and moves it to the active list. Clearing m_standby_buble lets the next touch create a new
	/// one.
	/// </summary>
	protected void ThrowBuble( Vector2 pos ){
		m_weapon_manager.ThrowBuble( m_standby_buble );
		

		Vector3 start_pos = m_camera_transform.position;
		// Target distance is the camera's horizontal distance from the world origin, e.g. a camera
		// at (3, 2, 4) gives 5.
		float target_far = Vector2.Distance( new Vector2( start_pos.x, start_pos.z ), Vector2.zero );
		m_standby_buble.SetTargetFar( target_far );

		m_standby_buble.PosUpdateModeChange( AppBaseBuble.eBubleStatus.Fly );
		
		m_active_buble_list.Add( m_standby_buble );
		
		m_standby_buble = null;
	}
	
	public void ResetStats(){
		DeleteALLBuble();
	}
	
	/// <summary>
	/// Returns the standby bubble and every active bubble to the weapon manager's cache and empties
	/// the active list.
	/// </summary>
	public void DeleteALLBuble(){
		if( m_standby_buble != null ){
			m_weapon_manager.AddCache( m_standby_buble );
			m_standby_buble = null;
		}
		
		for( int i = 0; i < m_active_buble_list.Count; ++i ){
			m_weapon_manager.AddCache( m_active_buble_list[i] );
		}
		
		m_active_buble_list.Clear();
	}

	public aeUIButtonComponent[] GetDontInputOnPressButtons(){
		return m_dont_input_on_press_buttons;
	}

	public void SetDontInputOnPressButtons( aeUIButtonComponent[] dont_input_on_press_buttons ){
		m_dont_input_on_press_buttons = dont_input_on_press_buttons;
	}

	/// <summary>
	/// True when any registered button is in the Press state; with no buttons set, input is never
	/// blocked this way.
	/// </summary>
	private bool IsDontInputOnPressButtonsPress(){
		if( m_dont_input_on_press_buttons == null )
			return false;

		for( int i = 0; i < m_dont_input_on_press_buttons.Length; ++i ){
			if( m_dont_input_on_press_buttons[i].GetButtonState () == aeUIButtonComponent.eButtonStatus.Press )
				return true;
		}

		return false;
	}
	
	public eBubleManagerStatus GetManagerState(){
		return m_manager_state;
	}
	
	public void SetManagerState( eBubleManagerStatus manager_state ){
		m_manager_state = manager_state;
	}
	
	public int GetCreateWaitFrame(){
		return m_create_wait_frame;
	}
	
	public void SetCreateWaitFrame( int create_wate_frame ){
		m_create_wait_frame = create_wate_frame;
	}
	
	public void Reset(){
		DeleteALLBuble();
	}

	public override void Release ()
	{
		base.Release ();

		Dispose();
	}

	/// <summary>
	/// DeleteALLBuble must run before m_weapon_manager is cleared, because it hands bubbles to that
	/// manager.
	/// </summary>
	public override void Dispose ()
	{
		base.Dispose ();

		DeleteALLBuble();
		m_weapon_manager = null;
		m_dont_input_on_press_buttons = null;
		m_camera_transform = null;
		m_target_character = null;
		// クロー後のエフェクト用
		m_throw_buble_prefab = null;
		m_throw_bubles = null;
		// ==========================
		
		if( m_game_object != null ){
			aeGameObject.Delete( m_game_object );
		}
	}

	/// <summary>
	/// A pending standby bubble goes back to the cache, so the next touch builds a new one through
	/// the weapon manager; thrown bubbles keep flying.
	/// </summary>
	public void OnSelectChange( int select ){
		if( m_standby_buble != null ){
			m_weapon_manager.AddCache( m_standby_buble );
			m_standby_buble = null;
		}
	}
}
