/*
 * Manages the player's weapons, one AppWeaponObject per deck card, and which one is selected.
 * Initialize builds the weapons and their knock-back values from the deck. InitializeSettings
 * needs SetSkillButton first; it binds each weapon to a button from the item table and hands
 * ChangeSetting to it. While the Active flag is on, Execution updates the three notices, checks
 * for taps with no ammo, and updates every weapon. CreateBuble builds bubbles or reuses
 * GameObjects from a cache, and AddCache returns them there.
 */
using UnityEngine;
using System.Collections.Generic;

[System.SerializableAttribute]
/// <summary>
/// 武器全般の管理を行う
/// </summary>
public class AppWeaponManager : aeObjectTask, AppWeaponManagerInterface
{	
	public delegate void OnRemineCountChangeDelegate( int remine_count );
	public delegate void OnSelectChangeDelegate( int select );
	
	/// <summary>
	/// Local y of the position object while paused and while playing; SetPauseStatus and
	/// SetResumeStatus switch between them.
	/// </summary>
	private const float PAUSE_HEIGHT = -452;
	private const float NON_PAUSE_HEIGHT = -584;
	
	/// <summary>
	/// Index into m_skill of the selected weapon. It starts at 0, and most getters read the weapon
	/// at this index, so Initialize must run first.
	/// </summary>
	private int m_now_setting_index;
	
	private	const string SHOW_BALL_NAME = "__show_ball";

	#region Flag
	private enum eFlag
	{
        Active                          = 0,
    }
	#endregion
	
	protected 	aeUIObject 				m_skill_button;
	protected 	AppBubleWarnningUIShow 	m_remine_out;
	protected 	AppBubleWarnningUIShow 	m_reloading;
	protected	AppWeaponChangeUIShow	m_weapon_change;
	
	private AppWeaponObject[] 					m_skill;
	private AppWeaponManager.OnSelectChangeDelegate		m_on_select_change;
	
	protected aeCoroutine m_coroutine;
	
	private Camera m_camera;
	
	/// <summary>
	/// Inactive bubble GameObjects kept by AddCache for reuse by CreateBuble, oldest first.
	/// </summary>
	private List< GameObject > m_buble_instance_chache;
	
	private float[] m_nock_backs;
	
	private AppSkillManagerInterface m_skill_manager;
	
	private aeFlag m_flag;

	private GameObject[] m_weapon_objects;
	private Transform m_position_object;
	
	private AppSkillActiveAnimationComponent m_skill_active;
	
	/// <summary>
	/// Last value given to SetActiveButtonIndex; -1 means all buttons are shown.
	/// </summary>
	private int m_active_button_count;
	
	/// <summary>
	/// Template bubble passed to each weapon in CreateBuble; it is kept inactive so it never
	/// appears itself.
	/// </summary>
	private GameObject m_original_ball;
	
	public AppWeaponManager()
	{
		m_remine_out	= new AppBubleWarnningUIShow();
		m_reloading 	= new AppBubleWarnningUIShow();
		m_weapon_change = new AppWeaponChangeUIShow();
		
		m_buble_instance_chache = new List<GameObject>();
		
		m_flag = new aeFlag();
		
	}
	
	public void AllReload()
	{
		for( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].Reload();
		}
	}
	
	public void ReloadMargin( float margin )
	{
		ReloadMargin( margin, m_now_setting_index );
	}
	
	/// <summary>
	/// An index of -1 applies the margin to every weapon; any other value must be a valid index
	/// into m_skill.
	/// </summary>
	public void ReloadMargin( float margin, int index )
	{
		if( index == -1 )
		{
			for( int i = 0; i < m_skill.Length; ++i )
			{
				m_skill[ i ].ReloadMargin( margin );
			}
		}
		else
		{
			m_skill[ index ].ReloadMargin( margin );
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();

		// DeckIndex
		int[] cards = AppUserCardManager.GetInstance().GetDeck();
		
		// スキル作成
		m_skill = new AppWeaponObject[ cards.Length ];
		
		// Knock-back values have one entry per deck card, indexed like m_skill.
		m_nock_backs = new float[ cards.Length ];

		m_original_ball = aeResource.Load<GameObject>( AppBubleData.BUBLE_NAME, true );
		m_original_ball.SetActive( false );
		
		// ユーザーのセッティングを入れる
		for( int i = 0; i < m_skill.Length; ++i )
		{
			AppUserCard user_card = AppUserCardManager.GetInstance().GetCardData( cards[ i ] );
			// Bubble data is looked up by the name of the card's attack type.
			AppBubleData bule_data = AppSkillDataHelper.GetInstance().GetBubleData( user_card.GetAttackType().ToString() );
			
			m_skill[ i ] = new AppWeaponObject();
			
			// m_skill_manager must be set by SetSkillManagerInterface before Initialize, otherwise
			// each weapon gets null.
			m_skill[ i ].SetSkillManagerInterface( m_skill_manager );
			m_skill[ i ].Initialize( i, user_card.GetAttackType(), bule_data, user_card );
			
			AppWeaponParameter weapon_param = AppWeaponParameter.GetWeaponParametor( user_card );
			m_nock_backs[ i ] = weapon_param.GetNockBack();
		}
	} 
	
	/// <summary>
	/// 現在のセッティングを返す
	/// </summary>
	/// <returns>
	/// A <see cref="AppBubleData.Param"/>
	/// </returns>
	public AppBubleData.Param GetSetting()
	{
		return m_skill[ m_now_setting_index ].GetSetting().m_Param;
	}
	
	/// <summary>
	/// スキルボタンの格納
	/// </summary>
	public void SetSkillButton( aeUIObject skill_button )
	{
		m_skill_button = skill_button;
	}
		
	/// <summary>
	/// 更新
	/// </summary>
	public override void Execution()
	{
		base.Execution();
		
		// Nothing is updated, not even the notices, until SetActive(true).
		if( m_flag.IsOn( (int)eFlag.Active ) == false )
		{
			return;
		}
		
		// ユーザー用通知
		m_remine_out.Execution();
		m_reloading.Execution();
		m_weapon_change.Execution();
		
		// 入力
		InputExecution();
		
		for ( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].Execution();
		}
	}
	
	/// <summary>
	/// 入力
	/// </summary>
	public void InputExecution()
	{
		// A touch while the selected weapon has no ammo shows the no-ammo notice, unless some
		// weapon button is being pressed, so a touch on a weapon button does not count.
		int input_count = aeInput.aeTouch.GetCount();
		
		// 撃てないときに
		if( input_count > 0 && m_skill[ m_now_setting_index ].IsRemineOut() == true )
		{
			// ばねで打ってる？
			for ( int i = 0; i < m_skill.Length; ++i )
			{
				if( m_skill[ i ].IsButtonPress() )
				{
					return;
				}
			}
			
			OnRemineOut();
		}
	}
	
	/// <summary>
	/// 残りの弾数がないときに表示する
	/// </summary>
	/// <param name="remine_out">
	/// A <see cref="aeUIObject"/>
	/// </param>
	public void SetRemineOut( aeUIObject remine_out )
	{
		m_remine_out.SetUIObject( remine_out );
	}
	
	/// <summary>
	/// リロードしているときに表示する
	/// </summary>
	/// <param name="reloading">
	/// A <see cref="aeUIObject"/>
	/// </param>
	public void SetReloading( aeUIObject reloading )
	{
		m_reloading.SetUIObject( reloading );
	}
	
	public void SetWeaponChange( aeUIObject weapon_change )
	{
		m_weapon_change.SetUIObject( weapon_change );
	}
	
	public void InitializeSettings()
	{
		// Requires SetSkillButton and Initialize to have run; the button's item table must have
		// one entry per weapon, taken by index.
		GameObject weapon_button = m_skill_button.GetGameObject();
		m_position_object = aeGameObject.GetObjectChild( weapon_button, "pos" ).transform;
		
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>( weapon_button );
		
		m_weapon_objects = new GameObject[ m_skill.Length ];
		for ( int i = 0; i < m_skill.Length; ++i )
		{
			m_weapon_objects[ i ] = item_table.GetObjectFromIndex( i );
			// ChangeSetting is given to each weapon as its selection callback.
			m_skill[ i ].SetButtonGameObject( m_weapon_objects[ i ], this.ChangeSetting );
		}
		
		m_skill_active = aeGameObject.GetComponent<AppSkillActiveAnimationComponent>( weapon_button );
		// The highlight starts on the current index, 0 unless it was changed earlier.
		m_skill_active.SetSelect( m_now_setting_index );
		m_skill_active.SetWeaponManagerInterface( this );
	}
	
	private void OnRemineOut()
	{
		m_remine_out.Show();
	}
	
	private void OnReloadNow()
	{
		m_reloading.Show();
	}
	
	private void OnWeaponChange()
	{
		m_weapon_change.Show( m_skill[ m_now_setting_index ].GetAttackType() );
	}

	public void SetCamera( Camera camera )
	{
		m_camera = camera;
	}
	
	public Camera GetCamera()
	{
		return m_camera;
	}
	
	/// <summary>
	/// With no ammo this only shows the notice and leaves the bubble unchanged; otherwise the
	/// selected weapon's ThrowBuble runs and the bubble gets that weapon's attack power.
	/// </summary>
	public void ThrowBuble( AppBaseBuble buble )
	{
		if( m_skill[ m_now_setting_index ].IsRemineOut() == true )
		{
			OnRemineOut();
			return;
		}

		m_skill[ m_now_setting_index ].ThrowBuble();
		
		buble.SetAttackPower( m_skill[ m_now_setting_index ].GetAttackPower() );
		PlayShootEffect( buble.transform.position );
	}
	
	public void ResetStatus()
	{
		AllReload();
		
		// ChangeSetting(0) does nothing when weapon 0 is already selected, so the change banner
		// and listener fire only if another weapon was selected.
		ChangeSetting( 0 );
	}
	
	/// <summary>
	/// ヒット時のエフェクトを生成する
	/// </summary>
	public void PlayHitEffect( Vector3 position )
	{
		aeEffectManager.Regist( m_skill[ m_now_setting_index ].GetSetting().m_Param.EFFECT_NAME, position, Vector3.zero, Vector3.one );
	}
	
	public void PlayShootEffect( Vector3 position )
	{
		m_skill[ m_now_setting_index ].PlayShootSoundSE();
	}
	
	public void Reset()
	{
		for( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].ResetSkill();
		}
		
		// After Reset, InitializeSettings needs a new SetSkillButton.
		m_skill_button = null;
	}
	
	/// <summary>
	/// Out-of-range or unchanged indexes are ignored: with 4 weapons, -1 and 4 do nothing.
	/// Otherwise the new index updates the highlight and every weapon's select state, shows the
	/// change banner and calls the listener.
	/// </summary>
	public void ChangeSetting( int select_index )
	{
		if( select_index < 0 || select_index >= m_skill.Length )
		{
			return;
		}

		if( m_now_setting_index == select_index )
		{
			return;
		}
		
		m_now_setting_index = select_index;
		ChangeIndexSelectState( m_now_setting_index );
		OnWeaponChange();
		if( m_on_select_change != null ) m_on_select_change( m_now_setting_index );
	}
	
	/// <summary>
	/// Passing -1 deselects every weapon, since no index equals it; m_skill_active receives the
	/// value as it is.
	/// </summary>
	private void ChangeIndexSelectState( int select_index )
	{
		m_skill_active.SetSelect( select_index );
		for( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].Select( i == select_index );
		}
	}
	
	public void SetPauseStatus()
	{
		Vector3 pos = m_position_object.localPosition;
		pos.y = PAUSE_HEIGHT;
		m_position_object.localPosition = pos;
		for( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].Pause();
		}
		// No weapon shows as selected during pause; m_now_setting_index is kept, so
		// SetResumeStatus restores it.
		ChangeIndexSelectState( -1 );
		m_skill_active.SetPauseStatus();
	}
	
	public void SetResumeStatus()
	{
		Vector3 pos = m_position_object.localPosition;
		pos.y = NON_PAUSE_HEIGHT;
		m_position_object.localPosition = pos;
		for( int i = 0; i < m_skill.Length; ++i )
		{
			m_skill[ i ].Resume();
		}
		ChangeIndexSelectState( m_now_setting_index );
		m_skill_active.SetResumeStatus();
	}
	
	public AppBubleData.eTHROU_MODE GetThrowMode()
	{
		return GetSetting().m_ThrowMode;
	}
	
	public void SetOnSelectChange( OnSelectChangeDelegate on_select_change )
	{
		m_on_select_change = on_select_change;
	}

	public bool IsWeaponActive()
	{
		// Firing is allowed only if the selected weapon has ammo, no weapon button is pressed, and
		// the selected weapon's IsIntervaled returns true.
		if( m_skill[ m_now_setting_index ].IsRemineOut() == true )
		{
			return false;
		}
		
		for ( int i = 0; i < m_skill.Length; ++i )
		{
			if( m_skill[ i ].IsButtonPress() == true )
			{
				return false;
			}
		}
		
		return m_skill[ m_now_setting_index ].IsIntervaled();
	}
	
	public AppSkillDataHelper.eBubleAttackType GetNowAttribute()
	{
		return m_skill[ m_now_setting_index ].GetAttackType();
	}
	
	public bool CanCreateBuble( int count )
	{
		return m_skill[ m_now_setting_index ].CanCreateBuble( count );
	}
	
	public AppBaseBuble CreateBuble( GameObject game_object, aeModel target_character )
	{
		AppBaseBuble buble = null;
		GameObject ball_instance = null;
		// The oldest cached instance is reused first. A new one gets a capsule collider and a
		// rigidbody without gravity, using continuous dynamic collision detection.
		if( m_buble_instance_chache.Count > 0 )
		{
			ball_instance = m_buble_instance_chache[ 0 ];
			m_buble_instance_chache.RemoveAt( 0 );
		}
		else
		{
			// シューティングするバブルを作る
			ball_instance = aeGameObject.Create( SHOW_BALL_NAME );
			ball_instance.AddComponent<CapsuleCollider>();
			Rigidbody body = ball_instance.AddComponent<Rigidbody>();
			body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			body.useGravity = false;
		}
		ball_instance.SetActive( true );
		// The selected weapon configures the instance from the template, camera and target, and
		// returns the bubble component.
		buble = m_skill[ m_now_setting_index ].SettingBubleInstance( ball_instance, m_original_ball, m_camera, target_character );
		buble.transform.parent = game_object.transform;
		return buble;
	}
	
	public void AddCache( AppBaseBuble buble )
	{
		// Object.Destroy removes only the bubble component, after the current frame. The
		// GameObject keeps its collider and rigidbody and is cached for CreateBuble.
		Object.Destroy( buble );
		buble.gameObject.SetActive( false );
		m_buble_instance_chache.Add( buble.gameObject );
	}
	
	public float GetStatusAttackPower()
	{
		return GetStatusAttackPower( m_now_setting_index );
	}
	
	public float GetStatusAttackPower( int index )
	{
		return m_skill[index].GetStatusAttackPower();
	}
	
	public override void Release()
	{
		// Every weapon is disposed and the arrays and flag are set to null, so the manager must
		// not be updated or queried afterwards.
		base.Release();
		
		m_skill_button = null;
		m_remine_out = null;
		m_reloading = null;
		
		if( m_skill != null )
		{
			for( int i = 0; i < m_skill.Length; ++i )
			{
				m_skill[ i ].Dispose();
			}
			m_skill = null;
		}
		m_skill = null;
		m_on_select_change = null;

		m_coroutine = null;
		m_camera = null;
		m_buble_instance_chache = null;
		
		m_flag = null;
		
		m_weapon_change = null;
		
		m_weapon_objects = null;
		
		m_skill_active = null;
	}
	
	public float GetNockBackPower()
	{
		// Knock-back of the selected weapon, filled from its AppWeaponParameter in Initialize.
		return m_nock_backs[ m_now_setting_index ];
	}
	
	public void SetSkillManagerInterface( AppSkillManagerInterface skill_manager )
	{
		m_skill_manager = skill_manager;
	}
	
	public bool GetActive()
	{
		return m_flag.IsOn( (int)eFlag.Active );
	}
	
	public void SetActive( bool active )
	{
		if( active )
		{
			m_flag.On( (int)eFlag.Active );
		}
		else
		{
			m_flag.Off( (int)eFlag.Active );
		}
	}
	
	public int GetSelectIndex()
	{
		return m_now_setting_index;
	}
	
	public GameObject[] GetWeaponObjects()
	{
		return m_weapon_objects;
	}
	
	public void SetActiveButtonIndex( int index )
	{
		// A non-negative index shows only that weapon's button and selects it directly, without
		// the banner or listener that ChangeSetting fires. -1 shows every button and keeps the
		// current selection. Either way InitializeSettings must have filled m_weapon_objects, and
		// the index must be valid.
		m_active_button_count = index;
		if( index != -1 )
		{
			for( int i = 0; i < m_weapon_objects.Length; ++i )
			{
				m_weapon_objects[ i ].SetActive( i == index );
			}
			
			m_now_setting_index = index;
	
			ChangeIndexSelectState( m_now_setting_index );
		}
		else
		{
			for( int i = 0; i < m_weapon_objects.Length; ++i )
			{
				m_weapon_objects[ i ].SetActive( true );
			}
		}
	}
	
	public int GetActiveButtonIndex()
	{
		return m_active_button_count;
	}
}
