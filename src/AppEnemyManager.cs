/*
 * Manages the enemies of each stage wave. During loading it waits for the enemy asset manager,
 * downloads every model and any unseen enemy tutorial images, then builds one inactive template
 * object per model. For each wave, CreateWaveEnemy picks the wave data and queues tutorial popups,
 * PutEnemyes builds one controller per entry by enemy type, and Execution drives those controllers
 * each frame while Active, running queued actions one per frame and detecting when all are knocked
 * down. Controllers call back into the manager (OnEnemyAttack, OnEnemyDie, OnEnemyActive,
 * DieStart), which forwards to delegates set by the game scene. Enemy objects are pooled by asset
 * name and returned on death, reset or respawn. A bit flag set shared by all these calls holds the
 * load, pause, wave-end, tutorial and stop states.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;



/**	
*	エネミーを管理するクラス
*/


public class AppEnemyManager : aeObjectTask, AppEnemyManagerInterface
{
	/// <summary>
	/// Signature for listeners told when an enemy becomes active; Reset and ContinueReset
	/// unsubscribe support enemies from this event.
	/// </summary>
	public delegate void OnEnemyActiveDelegate( AppBaseEnemyController enemy );

	/// <summary>
	/// Bit indexes into m_flag, cast to int for On, Off and IsOn.
	/// </summary>
	private enum eFlag : int
	{
		/// <summary>
		/// Set once LoadInitialize has started all downloads, so LoadExecution does not run it
		/// again on later frames.
		/// </summary>
		LoadInitialized = 0,
		EnemyAssetLoadEnd ,
		Active,
		Pause,
		/// <summary>
		/// Set by CheckAllDestroy when every controller is knocked down; Execution does nothing
		/// while it is on, and only WaveEndOff or ContinueReset's flag clear turns it off.
		/// </summary>
		WaveEnd,
		/// <summary>
		/// Set by ContinueReset so the next PutEnemyes keeps the existing controllers instead of
		/// building new ones.
		/// </summary>
		Resume,
		/// <summary>
		/// Raised by attacks and deaths; Execution runs CheckAllDestroy once on its next frame and
		/// clears it.
		/// </summary>
		CheckAllDestroy,
		ShowTutorial,
		TutorialEnded,
		/// <summary>
		/// StopEnemy and EffectStopEnemy are remembered so enemies that become active later get the
		/// same stop state in OnEnemyActive; OnSkillEnd clears them for the matching skill type.
		/// </summary>
		StopEnemy,
		EffectStopEnemy,
	}

	/// <summary>
	/// Used both in the enemy camera's culling mask and for each enemy renderer's layer, so the two
	/// always agree.
	/// </summary>
	public const string ENEMY_LAYER_NAME = "Enemy";

	protected const string HP_GAUGE_PREFAB_PATH		= "2D/UI/Prefab/UIP_game_enemyHP";
	protected const string HP_GAUGE_BOSS_PREFAB_PATH	= "2D/UI/Prefab/UIP_game_enemyHP_Big";

	protected const string MASTER_OBJECT_NAME		= "__AppEnemyObjects";
	protected const string DIE_EFFECT_OBJECT_NAME	= "__AppEnemyDieEffects";

	public static readonly Vector3 ENEMY_ROTATION = new Vector3( 0.0f, 180.0f, 0.0f );
	
	/// <summary>
	/// Placement depth passed to SetArrangePosition and the forward offset used by
	/// GetDeadLinePosition.
	/// </summary>
	public const float CAMERA_DISTANCE = 28.0f;
	public const float DEAD_LINE_HEIGHT = 7.5f;
	/// <summary>
	/// Cap applied by AddCombo; the counter is appended to the combo sound name in OnEnemyDie.
	/// </summary>
	public const int COMBO_MAX = 10;

	/// <summary>
	/// Delay added per enemy already waiting to die; see DieStart.
	/// </summary>
	private const float DIE_WAIT_TIME = 0.25f;
	private const string COMBO_SE_FRONT_NAME = "se_game_enemydisappearance";

	//----

	private GameObject m_master_object;

	/// <summary>
	/// Source of wave and enemy master data; Initialize creates it only when it is still null, so a
	/// value set earlier is kept.
	/// </summary>
	protected AppEnemySetting m_enemy_setting;

	private Transform m_character_head_transform;

	public float m_WaveWorkTime = 0.0f;
	
	//

	protected float m_hit_stop_time;

	/// <summary>
	/// Controllers of the current wave, one per entry of m_data_list in the same order. Null before
	/// PutEnemyes and after Reset; some methods check for null, while Execution, CheckAllDestroy,
	/// ContinueReset and SetAllKnockBack assume it is set.
	/// </summary>
	protected AppBaseEnemyController[] m_enemy_controller_list;

	/// <summary>
	/// Entries of the current wave, set by CreateWaveEnemy and read by PutEnemyes.
	/// </summary>
	private AppMasterStageWaveEnemy[] m_data_list;

	/// <summary>
	/// Model asset name mapped to whether its download callback has fired; LoadExecution waits
	/// until every value is true.
	/// </summary>
	protected Dictionary<string,bool> m_download_list;

	//

	private AppGameScene.OnCharacterDamageFromEnemyDelegate m_on_enemy_attack;
	private AppGameScene.DamageListEnemyDelegate m_on_list_enemy_damage;
	private AppGameScene.OnBubleHitEnemyDelegate m_on_buble_hit;
	private AppGameScene.OnEnemyNockDownDelegate m_on_enemy_nock_down;

	private Camera m_camera;

	protected GameObject m_gauge_prefab;
	protected GameObject m_boss_gauge_prefab;

	private AppSkillManagerInterface m_skill_manager;

	private AppGameScene.OnDropItemDelegate m_on_drop_item;

	/// <summary>
	/// Comma-separated IDs of killed enemies appended by OnEnemyDie; kills of IDs 1001 then 2003
	/// give "1001,2003".
	/// </summary>
	private string m_genocide_id_list = string.Empty;

	/// <summary>
	/// Each running enemy skill task mapped to the effect handles it attached to enemies; filled by
	/// OnSkillStart and OnEnemyActive, deleted by OnSkillEnd, Reset and ContinueReset.
	/// </summary>
	private Dictionary<AppBaseEnemySkillTask,List<long>> m_active_skill_and_effect;

	/// <summary>
	/// Enemies that attacked since the last clear; ContinueReset rewinds the wave with them and
	/// adds their count back to m_rest_count.
	/// </summary>
	private List<AppBaseEnemyController> m_last_attack_enemy;

	/// <summary>
	/// Number of wave entries whose setting type is 0, counted in PutEnemyes.
	/// </summary>
	private int m_rest_count;

	/// <summary>
	/// Wave ID mapped to the tutorial IDs first met in that wave; CreateWaveEnemy hands the list
	/// for its wave to m_show_popup_data_list and removes the entry.
	/// </summary>
	private Dictionary<int,List<int>> m_popup_data_list;
	/// <summary>
	/// Tutorial ID mapped to its sorted textures; null until the bundle callback fills it, and
	/// LoadExecution waits while any entry is null.
	/// </summary>
	private Dictionary<int,Texture[]> m_popup_texture;
	private List<int> m_show_popup_data_list;

	private int m_combo_counter;

	/// <summary>
	/// Model asset name mapped to an inactive template under the cache parent, copied by
	/// GetCachedEnemy when that name's pool is empty.
	/// </summary>
	private Dictionary<string,GameObject> m_enemy_object_cache;

	/// <summary>
	/// Pools of idle effects per effect kind; an entry whose object is inactive is reused before a
	/// new one is made.
	/// </summary>
	private Dictionary<aeEffectFileName.eList,List<AppEnemyIdleEffect>> m_idle_effects;

	private AppEnemyDisApperEffect m_disapper_effect;

	private GameObject m_cache_parent_object;
	
	/// <summary>
	/// Callbacks queued by RegistrAction; Execution runs the oldest one per frame, and Reset and
	/// ContinueReset drop the pending ones.
	/// </summary>
	private List<Action> m_actions;
	
	private aeFlag m_flag = new aeFlag();


	private event OnEnemyActiveDelegate m_on_enemy_active;

	//---
	

	
	public AppEnemyManager()
	{
		// Calling Initialize here means the master object and the enemy camera exist as soon as
		// the manager is constructed.
		Initialize();
	}
	
	
	public override void Initialize()
	{
		base.Initialize();
		
		// Kept if already assigned; only a missing setting is created and initialized.
		if( m_enemy_setting == null )
		{
			m_enemy_setting = new AppEnemySetting();
			m_enemy_setting.Initialize();
		}


		m_download_list = new Dictionary<string,bool>();


		m_active_skill_and_effect = new Dictionary<AppBaseEnemySkillTask,List<long>>();

		m_last_attack_enemy = new List<AppBaseEnemyController>();

		m_popup_data_list = new Dictionary<int, List<int>>();
		m_popup_texture   = new Dictionary<int, Texture[]>();


		m_enemy_object_cache = new Dictionary<string, GameObject>();

		m_idle_effects = new Dictionary<aeEffectFileName.eList, List<AppEnemyIdleEffect>>();

		// Must exist before CreateMasterObject, which calls its Create with the master object.
		m_disapper_effect = new AppEnemyDisApperEffect();
		
		//---
		
		m_enemy_instance_cache = new Dictionary<string, List<GameObject>>();
		
		//----

		m_actions = new List<Action>();

		//----
		
		CreateMasterObject();
	}
	
	
	/// <summary>
	/// Builds the root that holds enemies, the disappear effects and the cache parent, plus a 3D
	/// camera that renders only the Enemy and Buble layers.
	/// </summary>
	private void CreateMasterObject()
	{
		m_master_object = aeGameObject.Create( MASTER_OBJECT_NAME );

		m_disapper_effect.Create( m_master_object );

		m_cache_parent_object = aeGameObject.Create( "__cache" );
		m_cache_parent_object.transform.parent = m_master_object.transform;


		aeCamera3DComponent camera_component = aeGameObject.AddComponent<aeCamera3DComponent>( m_master_object );
		m_camera = camera_component.camera;
		// Clearing only depth draws enemies over what earlier cameras rendered, and depth -1
		// orders this camera before cameras with a higher depth value.
		m_camera.clearFlags = CameraClearFlags.Depth;

		m_camera.fieldOfView = 45.0f;
		// Shift binds tighter than OR, so this is one bit per layer; with Enemy on layer 8 and
		// Buble on layer 9 the mask would be 0x300.
		m_camera.cullingMask = 1 << LayerMask.NameToLayer( ENEMY_LAYER_NAME ) | 1 << LayerMask.NameToLayer( "Buble" );
		m_camera.depth = -1;
		m_camera.renderingPath = RenderingPath.Forward;

		// Stays off until SetCameraObjectOnMasterObject attaches the master object to a camera
		// object.
		m_camera.enabled = false;
	}



	public override void LoadInitializeProcess()
	{
		base.LoadInitializeProcess();
	}
	
	
	
	/// <summary>
	/// Returns the wave's list, creating and storing an empty one on first use so callers can
	/// append directly.
	/// </summary>
	private List<int> GetPopupDataList( int wave_id )
	{
		if( !m_popup_data_list.ContainsKey( wave_id ) )
		{
			m_popup_data_list.Add( wave_id, new List<int>() );
		}

		return m_popup_data_list[wave_id];
	}
	
	
	
	/// <summary>
	/// Returns false, to be retried by LoadExecution next frame, until the enemy asset manager
	/// reports loaded. Otherwise it loads both gauge prefabs, starts one download per distinct
	/// model and one tutorial bundle download per unseen ID group, then returns true.
	/// </summary>
	private bool LoadInitialize()
	{
		//アセットの初期化終了チェック
		if( !AppEnemyAssetManager.GetInstance().HasLoaded() )
		{
			return false;
		}


		//自分自身の初期化
		m_gauge_prefab = aeResource.Load<GameObject>( HP_GAUGE_PREFAB_PATH );

		m_boss_gauge_prefab = aeResource.Load<GameObject>( HP_GAUGE_BOSS_PREFAB_PATH );



		AppMasterStageWaveEnemy[] list = m_enemy_setting.GetEnemyDataList();
		
		//使うアセットをあらかじめダウンロードしていく

		List<string> show_ids = new List<string>();

		for( int i=0; i<list.Length; i++ )
		{
			AppMasterStageEnemy enemy_setting = m_enemy_setting.GetMasterStageEnemy( list[i] );
			
			// _MOD_以前取得
			string asset_name = "E" + enemy_setting.GetModelId() + "_MOD_0";
			
			//既存の物はリストに追加しない
			if( !m_download_list.ContainsKey( asset_name ) )
			{
				// Recording false before the download means a model shared by several entries is
				// requested once; the callback flips it to true.
				m_download_list.Add( asset_name, false );
				
				AppEnemyAssetManager.GetInstance().StartDownLoad( asset_name
				, (string donloaded_name) =>
				{
					m_download_list[donloaded_name] = true;
				});
			}


			// Integer division groups enemy IDs by thousands: 12001 and 12005 both give "12", so
			// that group's tutorial is queued only once.
			string show_id = (enemy_setting.GetId() / 1000).ToString();

			if( show_ids.Contains( show_id ) )
			{
				continue;
			}

			show_ids.Add( show_id );


			int id = 0;
			int.TryParse( show_id, out id );

			// Only tutorials not yet shown are queued, under the wave of the first entry in the
			// group.
			if( !AppTutorialDataHelper.IsShow( AppTutorialDataHelper.eTutorialType.Enemy, id ) )
			{
				int wave_id = list[i].GetWaveId();

				List<int> data_list = GetPopupDataList( wave_id );
				data_list.Add( id );
				// The null placeholder makes LoadExecution wait until the bundle callback stores
				// the textures.
				m_popup_texture.Add( id, null );
				
				AppAssetBundleManager.StartDownloadAndCache( "Tutorial/Enemy/E_" + id.ToString()
				, (AssetBundle bundle) =>
				{
					UnityEngine.Object[] assets = bundle.LoadAll();
					
					// Loaded objects that are not textures become null through the as cast.
					Texture[] list_tex = System.Array.ConvertAll<UnityEngine.Object,Texture>( assets, (UnityEngine.Object obj) => { return obj as Texture; } );
					
					// Orders textures by the character two places from the end of the name, which
					// must be a digit or int.Parse throws; names ending "1a" and "2a" sort as 1
					// then 2.
					Array.Sort( list_tex, (Texture a, Texture b ) =>
					{
						int a_value = int.Parse( a.name.Substring( a.name.Length - 2, 1 ) );
						int b_value = int.Parse( b.name.Substring( b.name.Length - 2, 1 ) );
						
						return a_value - b_value;
					});
					
					m_popup_texture[id] = list_tex;
				});
			}
		}

		return true;
	}



	/// <summary>
	/// Called every loading frame; returns early until, in order, LoadInitialize succeeds, every
	/// model download has reported and every tutorial texture is set, then builds the template
	/// cache and calls LoadCompleted.
	/// </summary>
	public override void LoadExecution()
	{
		base.LoadExecution();

		if( !m_flag.IsOn( (int)eFlag.LoadInitialized ) )
		{
			if( LoadInitialize() )
			{
				m_flag.On( (int)eFlag.LoadInitialized );
			}
			else
			{
				return;
			}
		}
		
		// The EnemyAssetLoadEnd flag stops rescanning downloads once all are done; tutorial
		// textures have no such flag and are rechecked on each call.
		if( !m_flag.IsOn( (int)eFlag.EnemyAssetLoadEnd ) )
		{
			foreach( string key in m_download_list.Keys )
			{
				if( !m_download_list[key] )
				{
					return;
				}
			}
			
			m_flag.On( (int)eFlag.EnemyAssetLoadEnd );
		}

		foreach( int key in m_popup_texture.Keys )
		{
			if( m_popup_texture[key] == null )
			{
				return;
			}
		}
		
		// Reached only after every model download callback has fired and every tutorial texture is
		// stored.
		CreateObjectCache();
		
		LoadCompleted();
	}


	/// <summary>
	/// Builds one inactive template per distinct model, applying the shader reset and adding
	/// AppEnemyComponent once here; CreateEnemyInstance reads that component from copies without
	/// adding it, so it depends on the template having it.
	/// </summary>
	private void CreateObjectCache()
	{
		AppMasterStageWaveEnemy[] list = m_enemy_setting.GetEnemyDataList();
		
		for( int i=0; i<list.Length; i++ )
		{
			AppMasterStageEnemy enemy_setting = m_enemy_setting.GetMasterStageEnemy( list[i] );
			
			// _MOD_以前取得
			string asset_name = "E" + enemy_setting.GetModelId() + "_MOD_0";

			if( !m_enemy_object_cache.ContainsKey( asset_name ) )
			{
				GameObject enemy_object = AppEnemyAssetManager.GetInstance().CreateEnemy( asset_name );
				
				//最初に1回だけシェーダーの指定を行う
				AppAssetPrefabSetting.ResetShader( enemy_object );
				
				AppEnemyComponent component = aeGameObject.AddComponent<AppEnemyComponent>( enemy_object );
				component.Initialize();
				
				m_enemy_object_cache.Add( asset_name, enemy_object );
				
				enemy_object.SetActive( false );
				
				aeGameObject.AddChild( m_cache_parent_object, enemy_object );
			}
		}
	}



	/// <summary>
	/// Stores the wave's entries for PutEnemyes and, if the wave has unseen tutorials, raises
	/// ShowTutorial and takes over that list; removing it means a second call for the same wave
	/// queues none.
	/// </summary>
	public void CreateWaveEnemy( int wave_num )
	{
		m_data_list = m_enemy_setting.GetWaveEnemyList( wave_num );

		if( m_popup_data_list.ContainsKey( wave_num ) )
		{
			m_flag.On( (int)eFlag.ShowTutorial );
			m_show_popup_data_list = m_popup_data_list[wave_num];
			m_popup_data_list.Remove( wave_num );
		}
	}



	/// <summary>
	/// Starts the popup chain queued by CreateWaveEnemy, which must be non-empty; TutorialEnded is
	/// set only when the last popup closes.
	/// </summary>
	public void StartTutorial()
	{
		m_flag.Off( (int)eFlag.ShowTutorial );
		m_flag.Off( (int)eFlag.TutorialEnded );

		ShowFrontTutorial();
	}



	/// <summary>
	/// Callback from each closed popup: drops the front ID and shows the next, so a list [12, 15]
	/// shows 12, then 15, then sets TutorialEnded.
	/// </summary>
	public void OnTutorialEnd()
	{
		m_show_popup_data_list.RemoveAt( 0 );

		if( m_show_popup_data_list.Count > 0 )
		{
			ShowFrontTutorial();
		}
		else
		{
			m_show_popup_data_list.Clear();
			m_flag.On( (int)eFlag.TutorialEnded );
		}
	}



	/// <summary>
	/// The shown flag is saved before display, so this tutorial is not queued again on a later
	/// load.
	/// </summary>
	private void ShowFrontTutorial()
	{
		int id = m_show_popup_data_list[0];
		
		AppTutorialDataHelper.SetShowFlag( AppTutorialDataHelper.eTutorialType.Enemy, id );

		AppTutorialHelper.ShowImmediate( AppTutorialDataHelper.eTutorialType.Enemy, id, m_popup_texture[id], OnTutorialEnd );
	}
	
	
	
	/// <summary>
	/// Builds controllers for the current wave unless Resume is set, in which case the controllers
	/// kept by ContinueReset are reused and only the flag is cleared. Both paths end in
	/// CheckAllDestroy, so a wave whose controllers are all knocked down ends at once.
	/// </summary>
	public void PutEnemyes()
	{
		if( !m_flag.IsOn( (int)eFlag.Resume ) )
		{
			m_enemy_controller_list = new AppBaseEnemyController[m_data_list.Length];
			
			m_rest_count = 0;


			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				AppMasterStageEnemy enemy_setting = m_enemy_setting.GetMasterStageEnemy( m_data_list[i] );

				// Only entries with setting type 0 add to m_rest_count; the others are still
				// built.
				if( m_data_list[i].GetSetingType() == 0 )
				{
					m_rest_count++;
				}


				// Each entry's type must be one of these six, since the slot is used right after
				// the switch.
				switch( enemy_setting.GetEnemyType() )
				{
				case AppEnemyData.eEnemyType.Normal:
					m_enemy_controller_list[i] = new AppNormalEnemyController();
					break;
				case AppEnemyData.eEnemyType.Poison:
					m_enemy_controller_list[i] = new AppPoisonEnemyController();
					break;
				case AppEnemyData.eEnemyType.Support:
					m_enemy_controller_list[i] = new AppSupportEnemyController();
					break;
				case AppEnemyData.eEnemyType.Bom:
					m_enemy_controller_list[i] = new AppBomEnemyController();
					break;
				case AppEnemyData.eEnemyType.Bounus:
					m_enemy_controller_list[i] = new AppBounusEnemyController();
					break;
				case AppEnemyData.eEnemyType.Boss:
					m_enemy_controller_list[i] = new AppBossEnemyController();
					break;
				}


				// The manager interface is given before Create, so the controller already has it
				// during creation.
				m_enemy_controller_list[i].SetManagerInterface( this );

				m_enemy_controller_list[i].Create( m_data_list[i], enemy_setting );


				m_enemy_controller_list[i].SetSkillManagerInterface( m_skill_manager );
				
				// Hit stop time is copied at creation, so SetHitStopTime affects only controllers
				// built afterwards.
				m_enemy_controller_list[i].SetHitStopTime( m_hit_stop_time );
			}
		}
		else
		{
			m_flag.Off( (int)eFlag.Resume );
		}



		CheckAllDestroy();
	}
	
	
	//---------------------- 
	
	
	public override void Execution()
	{
		// Runs only while Active and before the wave has ended.
		base.Execution();
		
		if( m_flag.IsOn( (int)eFlag.Active ) && !m_flag.IsOn( (int)eFlag.WaveEnd ) )
		{
			// Attacks and deaths only raise the flag and the check runs here. If it ends the wave,
			// Reset has nulled the controller list, so the early return keeps the loop below from
			// running on null.
			if( m_flag.IsOn( (int)eFlag.CheckAllDestroy ) )
			{
				CheckAllDestroy();
				m_flag.Off( (int)eFlag.CheckAllDestroy );
				
				
				if( m_flag.IsOn( (int)eFlag.WaveEnd ) )
				{
					return;
				}
			}
			

			// Scaling by delta time times target frame rate makes the factor 1 at the target rate;
			// a frame of 1/30 s at 30 fps keeps the margin, a frame of 1/15 s doubles it.
			float margin = m_skill_manager.GetSpeedDownMargin() * aeUnityEngine.aeTime.GetDeltaTime() * aeUnityEngine.aeApplication.GetTargetFrameRate();
			
			
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				m_enemy_controller_list[i].Execution( margin );
				
				if( m_enemy_controller_list[i].GetActive() )
				{
					// HP gauges follow only active enemies, projected through the enemy camera.
					m_enemy_controller_list[i].SetGaugePosition( m_camera );
				}
			}

			m_disapper_effect.Execution();

			//----
			if( m_actions.Count > 0 )
			{
				// One action per frame, removed after it runs, so an action queued during the call
				// runs on a later frame.
				m_actions[0]();
				m_actions.RemoveAt( 0 );
			}
		}
	}

	
	
	/// <summary>
	/// Controllers are paused only while Active and built; the Pause flag is set either way.
	/// </summary>
	public override void PauseInitializeProcess()
	{
		base.PauseInitializeProcess();


		if( m_flag.IsOn( (int)eFlag.Active ) && m_enemy_controller_list != null )
		{
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				m_enemy_controller_list[i].Pause();
			}
		}
	
		
		m_flag.On( (int)eFlag.Pause );
	}
	
	
	
	/// <summary>
	/// Mirror of PauseInitializeProcess: resumes controllers under the same condition and clears
	/// Pause.
	/// </summary>
	public override void PauseTerminateProcess()
	{
		base.PauseTerminateProcess();


		if( m_flag.IsOn( (int)eFlag.Active ) && m_enemy_controller_list != null )
		{
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				m_enemy_controller_list[i].Resume();
			}
		}
		
		
		m_flag.Off( (int)eFlag.Pause );
	}
	
	
	
	/// <summary>
	/// Active gates Execution and pausing; Reset and ContinueReset also turn it off.
	/// </summary>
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

	public float GetHitStopTime()
	{
		return m_hit_stop_time;
	}

	public void SetHitStopTime( float hit_stop_time )
	{
		m_hit_stop_time = hit_stop_time;
	}

	public void SetCharacterDamageFromEnemyDelegate( AppGameScene.OnCharacterDamageFromEnemyDelegate delegate_function )
	{
		m_on_enemy_attack = delegate_function;
	}


	public void SetDamageListEnemyDelegate( AppGameScene.DamageListEnemyDelegate on_list_enemy_damage )
	{
		m_on_list_enemy_damage = on_list_enemy_damage;
	}


	public void SetEnemyNockDownDelegate( AppGameScene.OnEnemyNockDownDelegate on_enemy_nock_down )
	{
		m_on_enemy_nock_down = on_enemy_nock_down;
	}



	public void SetOnDropItemDelegate( AppGameScene.OnDropItemDelegate on_drop_item )
	{
		m_on_drop_item = on_drop_item;
	}
	
	
	
	public void SetSkillManagerInterface( AppSkillManagerInterface skill_manager )
	{
		m_skill_manager = skill_manager;
	}
	
	
	
	public Transform GetCharacterHeadTransform()
	{
		return m_character_head_transform;
	}
	
	
	
	public void SetCharacterHeadTransform( Transform character_head_transform )
	{
		m_character_head_transform = character_head_transform;
	}
	
	
	
	/// <summary>
	/// Returns null for an index outside the list; the list itself must be set.
	/// </summary>
	public AppBaseEnemyController GetEnemyController( int index )
	{
		if( index >= 0 && index < m_enemy_controller_list.Length )
		{
			return m_enemy_controller_list[index];
		}
		
		return null;
	}
	
	
	public Camera GetCamera()
	{
		return m_camera;
	}
	
	
	/// <summary>
	/// Attaches the master object under the given camera object with zero local position and
	/// rotation and unit scale, so the enemy camera matches it, then turns the camera on.
	/// </summary>
	public void SetCameraObjectOnMasterObject( GameObject camera_object )
	{
		aeGameObject.AddChild( camera_object, m_master_object );
		
		Transform transform = m_master_object.transform;
		// The chained assignment zeroes both the local position and the local Euler angles.
		transform.localPosition = transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		
		m_camera.enabled = true;
	}

	
	/// <summary>
	/// True unless a listed enter ID matches a controller that has not appeared; IDs without a
	/// matching controller do not block, and an empty array gives true.
	/// </summary>
	public bool IsListEnemyAppered( int[] indexes )
	{
		for( int i=0; i<indexes.Length; i++ )
		{
			for( int j=0; j<m_enemy_controller_list.Length; j++ )
			{
				if( m_enemy_controller_list[j].GetEnterID() == indexes[i] && !m_enemy_controller_list[j].IsAppered() )
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	
	
	/// <summary>
	/// True unless a listed enter ID matches a controller whose status is not Die; an empty array
	/// gives true.
	/// </summary>
	public bool IsListEnemyDie( int[] indexes )
	{
		for( int i=0; i<indexes.Length; i++ )
		{
			for( int j=0; j<m_enemy_controller_list.Length; j++ )
			{
				if( m_enemy_controller_list[j].GetStatus() != AppBaseEnemyController.eEnemyStatus.Die && m_enemy_controller_list[j].GetEnterID() == indexes[i] )
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	
	/// <summary>
	/// True when every controller except the given one is in Die status, skipping those whose
	/// appear requirement is ListEnemyDie.
	/// </summary>
	public bool IsOtherAllDie( AppBaseEnemyController controller )
	{
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i] == controller || m_enemy_controller_list[i].GetRequement() == AppEnemyData.EnemyAppearType.ListEnemyDie )
			{
				continue;
			}
			
			if( m_enemy_controller_list[i].GetStatus() != AppBaseEnemyController.eEnemyStatus.Die )
			{
				return false;
			}
		}
		
		return true;
	}


	/**
	 * エネミーの実体アセットの作成 
	 */ 
	public void CreateEnemyInstance( AppBaseEnemyController controller, AppEnemyData.eHPGaugeType show_gauge )
	{
		// Takes a pooled or freshly copied object, binds its component to the controller, places
		// it under the master object at CAMERA_DISTANCE, sets colliders and the render layer,
		// leaves it inactive, then adds an HP gauge by type.
		string name = controller.GetAssetName();

		GameObject enemy_object = GetCachedEnemy( name );

		AppEnemyComponent component = enemy_object.GetComponent<AppEnemyComponent>();

		controller.SetEnemyComponent( component );
		
		controller.LocalResize();
		
		
		// Moves the object from the cache parent onto the master object.
		aeGameObject.AddChild( m_master_object, enemy_object );
		
		controller.SetArrangePosition( CAMERA_DISTANCE );
		
		
		component.SetCharacterHeadTransform( m_character_head_transform );
		controller.SetCharacterHeadTransform( m_character_head_transform );
		
		AppEnemyCollider.EnemyColliderSetting( controller, component, this.m_camera.transform );

		//----
		//エネミーの表示レイヤーの設定
		SkinnedMeshRenderer renderer = enemy_object.GetComponentInChildren<SkinnedMeshRenderer>();
		// Only the first SkinnedMeshRenderer found gets the enemy layer, and the object must have
		// one.
		renderer.gameObject.layer = LayerMask.NameToLayer( ENEMY_LAYER_NAME );
		
		
		// GetCachedEnemy returned the object active; it leaves this method inactive.
		enemy_object.SetActive( false );
		
		
		
		
		
		switch( show_gauge )
		{
		case AppEnemyData.eHPGaugeType.None: break;
		case AppEnemyData.eHPGaugeType.Normal:
			AddGauge( controller, m_gauge_prefab );
			break;
		
		case AppEnemyData.eHPGaugeType.Boss:
			AddGauge( controller, m_boss_gauge_prefab );
			break;
		}
	}

	/// <summary>
	/// Asset name mapped to inactive objects returned by dead or reset enemies, reused before the
	/// template is copied again.
	/// </summary>
	private Dictionary<string, List<GameObject>> m_enemy_instance_cache;

	/// <summary>
	/// Pops the first pooled object for the name, or copies the template when the pool is empty or
	/// missing; either way the result is active. The template must exist, meaning the model was in
	/// the wave data at load time.
	/// </summary>
	private GameObject GetCachedEnemy( string name )
	{
		if( m_enemy_instance_cache.ContainsKey( name ) && m_enemy_instance_cache[name].Count > 0 )
		{
			GameObject chached_enemy = m_enemy_instance_cache[name][0];
			m_enemy_instance_cache[name].RemoveAt( 0 );
			chached_enemy.SetActive( true );

			return chached_enemy;
		}
		else
		{
			GameObject enemy_object = aeGameObject.Copy<GameObject>( m_enemy_object_cache[name] );

			enemy_object.SetActive( true );

			return enemy_object;
		}
	}

	/// <summary>
	/// Deactivates and pools the object, creating the name's list on first use; the object keeps
	/// its current parent.
	/// </summary>
	private void AddEnemyCache( string name, GameObject game_object )
	{
		if( !m_enemy_instance_cache.ContainsKey( name ) )
		{
			m_enemy_instance_cache.Add( name, new List<GameObject>() );
		}

		game_object.SetActive( false );
		m_enemy_instance_cache[name].Add( game_object );
	}
	
	
	
	/// <summary>
	/// Copies the gauge prefab, raises every widget depth by 5, places it on the registered UI
	/// panel and restores the prefab's scale after placement, then gives it to the controller and
	/// fills its value.
	/// </summary>
	private void AddGauge( AppBaseEnemyController controller, GameObject gauge_prefab )
	{
		GameObject gauge_object = aeGameObject.Copy<GameObject>( gauge_prefab );
		
		long scene_panel_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		
		UIWidget[] widgets = gauge_object.GetComponentsInChildren<UIWidget>();
		for( int i=0; i<widgets.Length; i++ )
		{
			widgets[i].depth += 5;
		}
		
		aeLayerManager.SetGameObjectToPanel( scene_panel_id, gauge_object );
		
		gauge_object.transform.localScale = gauge_prefab.transform.localScale;

		controller.SetGaugeObject( gauge_object );

		controller.UpdateGaugeValue();
	}

	
	
	public AppBaseEnemyController GetEnemyController( AppEnemyComponent component )
	{
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i].GetEnemyComponent() == component )
			{
				return m_enemy_controller_list[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// The StopEnemy flag makes enemies that activate later stop as well; returns the live
	/// controller array, null before PutEnemyes.
	/// </summary>
	public AppBaseEnemyController[] StopEnemy()
	{
		m_flag.On( (int)eFlag.StopEnemy );

		if( m_enemy_controller_list != null )
		{
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				m_enemy_controller_list[i].SetStop( true );
			}
		}

		return m_enemy_controller_list;
	}

	/// <summary>
	/// Same as StopEnemy for the effect-stop state.
	/// </summary>
	public AppBaseEnemyController[] EffectStopEnemy()
	{
		m_flag.On( (int)eFlag.EffectStopEnemy );
		
		if( m_enemy_controller_list != null )
		{
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				m_enemy_controller_list[i].SetEffectStop( true );
			}
		}
		
		return m_enemy_controller_list;
	}

	public bool IsWaveEnd()
	{
		return m_flag.IsOn( (int)eFlag.WaveEnd );
	}
	
	/// <summary>
	/// WaveEnd stays on after a wave is cleared until this is called, and Execution does nothing
	/// meanwhile.
	/// </summary>
	public void WaveEndOff()
	{
		m_flag.Off( (int)eFlag.WaveEnd );
	}
	
	
	
	/// <summary>
	/// The projected position is compared against half the screen size, so it is taken as centred
	/// on zero; with width 640, x = 350 is off screen and x = 300 is on.
	/// </summary>
	public bool IsOffScreen( AppBaseEnemyController controller )
	{
		Vector3 move_position = controller.GetMovePosition();
		
		Vector2 screen = aeScreenHelper.GetPositionToScreen( m_camera, move_position );
		
	    return Mathf.Abs( screen.x ) > aeViewPort.GetScreenWidth() / 2.0f || Mathf.Abs( screen.y ) > aeViewPort.GetScreenHeight() / 2.0f;
	}
	
	
	
	/**
	 * エネミーの表示をすべて削除 
	 */
	public void Reset()
	{
		// Pools each enemy object, unsubscribes support enemies, releases and drops all
		// controllers, deletes skill effects, clears queued actions and turns off the listed
		// flags; WaveEnd, the stop flags and the load flags keep their values.
		if( m_enemy_controller_list != null )
		{
			for( int i=0; i<m_enemy_controller_list.Length; i++ )
			{
				AppEnemyComponent component = m_enemy_controller_list[i].GetEnemyComponent();

				if( component != null )
				{
					AddEnemyCache( m_enemy_controller_list[i].GetAssetName(), component.gameObject );
				}


				AppSupportEnemyController support_type = m_enemy_controller_list[i] as AppSupportEnemyController;
				if( support_type != null )
				{
					// Unsubscribing here matters because support enemies added themselves to the
					// active event and their controllers are released below.
					m_on_enemy_active -= support_type.OnOtherEnemyActive;
					support_type.ResetSupportEffect();
				}

				m_enemy_controller_list[i].Release();
			}
			
			m_enemy_controller_list = null;
		}


		//リストされていたスキルエフェクトを削除する
		foreach( AppBaseEnemySkillTask key in m_active_skill_and_effect.Keys )
		{
			for( int i=0; i<m_active_skill_and_effect[key].Count; i++ )
			{
				aeEffectManager.Delete( m_active_skill_and_effect[key][i] );
			}

			m_active_skill_and_effect[key].Clear();
		}
		m_active_skill_and_effect.Clear();

		if( m_actions != null )
		{
			m_actions.Clear();
		}

		m_flag.Off( (int)eFlag.Active );
		m_flag.Off( (int)eFlag.Pause );
		
		m_flag.Off( (int)eFlag.Resume );
		m_flag.Off( (int)eFlag.CheckAllDestroy );

		m_flag.Off( (int)eFlag.ShowTutorial );
		m_flag.Off( (int)eFlag.TutorialEnded );
	}
	
	
	
	/**
	 * リスポーンで道中の状態を戻す
	 */
	public void ContinueReset()
	{
		// start_time becomes the largest requirement time among enemies that attacked, -1 if none;
		// times 3.0 and 5.5 give 5.5. Controllers are kept and put in resume wait instead of being
		// released, and their objects return to the pool.
		float start_time = -1;
		for( int i=0; i<m_last_attack_enemy.Count; i++ )
		{
			float time = m_last_attack_enemy[i].GetRequementTime();
			if( start_time < time )
			{
				start_time = time;
			}
		}

		
		//
		
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			AppEnemyComponent component = m_enemy_controller_list[i].GetEnemyComponent();
			
			if( component != null )
			{
				AddEnemyCache( m_enemy_controller_list[i].GetAssetName(), component.gameObject );
			}

			m_enemy_controller_list[i].SetResumeWait( m_last_attack_enemy, start_time );


			AppSupportEnemyController support_type = m_enemy_controller_list[i] as AppSupportEnemyController;
			if( support_type != null )
			{
				m_on_enemy_active -= support_type.OnOtherEnemyActive;
				support_type.ResetSupportEffect();
			}
		}



		//リストされていたスキルエフェクトを削除する
		foreach( AppBaseEnemySkillTask key in m_active_skill_and_effect.Keys )
		{
			for( int i=0; i<m_active_skill_and_effect[key].Count; i++ )
			{
				aeEffectManager.Delete( m_active_skill_and_effect[key][i] );
			}
			
			m_active_skill_and_effect[key].Clear();
		}

		if( m_actions != null )
		{
			m_actions.Clear();
		}

		// Enemies that attacked come back after the respawn, so they count toward the rest again.
		m_rest_count += m_last_attack_enemy.Count;


		m_active_skill_and_effect.Clear();
		m_last_attack_enemy.Clear();

		// After the clear, Active is forced off and Resume on, so the next PutEnemyes reuses these
		// controllers.
		m_flag.Clear();
		m_flag.Off( (int)eFlag.Active );
		m_flag.On( (int)eFlag.Resume );
	}

	public void ResetGenocides()
	{
		m_genocide_id_list = string.Empty;
	}

	
	
	/// <summary>
	/// Forwards damage to the scene, ends the attack, records the enemy for ContinueReset and
	/// schedules the all-destroyed check for the next Execution.
	/// </summary>
	public void OnEnemyAttack( AppBaseEnemyController enemy, int damage )
	{
		if( m_on_enemy_attack != null )
		{
			m_on_enemy_attack( enemy, damage );
		}

		//---
		
		enemy.OnAttackEnd();
		
		//自殺要請対応のため保持しておく
		m_last_attack_enemy.Add( enemy ); 
		
		m_flag.On( (int)eFlag.CheckAllDestroy );
	}
	


	public void OnEnemyDie( AppBaseEnemyController controller, aeEffectFileName.eList die_effect, Vector3 position )
	{
		OnEnemyDie( controller, die_effect, position, true );
	}

	/// <summary>
	/// Handles a kill: notifies the scene, appends the ID to the kill list, hands master drop data
	/// to the drop handler when both exist, plays a sound by type, shows the disappear effect with
	/// the experience, schedules the all-destroyed check, then pools the object and releases the
	/// controller.
	/// </summary>
	public void OnEnemyDie( AppBaseEnemyController controller, aeEffectFileName.eList die_effect, Vector3 position, bool use_effect )
	{
		if( m_on_enemy_nock_down != null )
		{
			m_on_enemy_nock_down( controller );
		}

		m_genocide_id_list += ( m_genocide_id_list.Length != 0 ? "," : "" ) + controller.GetID().ToString();

		//----

		//ドロップ
		AppMasterDropItem dropitem_data = m_enemy_setting.GetDropItem( controller.GetID() );
		if( dropitem_data != null )
		{
			if( m_on_drop_item != null )
				m_on_drop_item( controller, dropitem_data );
		}
		
		
		//---
		
		
		int exp = 0;
		// Bom and Poison grant no experience and play their sounds only with use_effect; the other
		// types always play the combo sound, e.g. combo 3 plays "se_game_enemydisappearance3".
		switch( controller.GetEnemyType() )
		{
		case AppEnemyData.eEnemyType.Bom:
			if( use_effect )
			{
				aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_bombdisappearance );
			}
			break;
		case AppEnemyData.eEnemyType.Poison:
			if( use_effect )
			{
				aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_poisondisappearance );
			}			
			break;
		case AppEnemyData.eEnemyType.Normal:
		case AppEnemyData.eEnemyType.Support:
		case AppEnemyData.eEnemyType.Bounus:
		case AppEnemyData.eEnemyType.Boss:
			exp = controller.GetExp();

			aeSoundManager.GetSE().Play( COMBO_SE_FRONT_NAME + m_combo_counter.ToString() );
			break;
		default:
			break;
		}
		
		if( use_effect )
		{
			m_disapper_effect.Regist( die_effect, position, exp );
		}


		//全滅時に道中監視は止める 
		m_flag.On( (int)eFlag.CheckAllDestroy );
		
		
		controller.DeleteSupportEffects();
		
		// The component is read before Release, so the controller must still hold it here.
		AddEnemyCache( controller.GetAssetName(), controller.GetEnemyComponent().gameObject );
		controller.Release();
	}
	
	
	
	/// <summary>
	/// Ends the wave when every controller reports knocked down, an empty list included; Reset then
	/// nulls the list.
	/// </summary>
	private void CheckAllDestroy()
	{
		//倒されていない物が１匹でもいたらfalse
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( !m_enemy_controller_list[i].IsNockDown() )
			{
				return;
			}
		}
		
		
		m_flag.On( (int)eFlag.WaveEnd );
		
		Reset();
	}
	
	
	
	public void ReleaseLastAttackEnemyes()
	{
		if( m_last_attack_enemy.Count > 0 )
		{
			m_last_attack_enemy.Clear();
		}
	}
	
	
	
	/// <summary>
	/// Returns enemies not knocked down whose move position is strictly within radius; with radius
	/// 5 an enemy at distance 5 is excluded. Null before PutEnemyes, an empty array if none match.
	/// </summary>
	public AppBaseEnemyController[] GetAreaEnemy( Vector3 pos, float radius )
	{
		if( m_enemy_controller_list == null )
		{
			return null;
		}

		List<AppBaseEnemyController> list = new List<AppBaseEnemyController>();

		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i].IsNockDown() )
			{
				continue;
			}
			
			if( radius > Vector3.Distance( m_enemy_controller_list[i].GetMovePosition(), pos ) )
			{
				list.Add( m_enemy_controller_list[i] );
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// Same area query with the listed types removed; null passes through.
	/// </summary>
	public AppBaseEnemyController[] GetAreaEnemy( Vector3 pos, float radius, params AppEnemyData.eEnemyType[] width_out )
	{
		AppBaseEnemyController[] ret_list = GetAreaEnemy( pos, radius );
		
		if( ret_list != null )
		{
			return ConvertWithOutType( ret_list, width_out );
		}
		
		return null;
	}


	/// <summary>
	/// Active controllers only; null when no wave is built.
	/// </summary>
	public AppBaseEnemyController[] GetActiveEnemyes()
	{
		if( m_enemy_controller_list == null )
		{
			return null;
		}

		List<AppBaseEnemyController> list = new List<AppBaseEnemyController>();

		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i].GetActive() )
			{
				list.Add( m_enemy_controller_list[i] );
			}
		}

		return list.ToArray();
	}



	public AppBaseEnemyController[] GetActiveEnemyes( params AppEnemyData.eEnemyType[] width_out )
	{
		AppBaseEnemyController[] ret_list = GetActiveEnemyes();
		
		if( ret_list != null )
		{
			return ConvertWithOutType( ret_list, width_out );
		}
		
		return null;
	}
	
	
	
	/// <summary>
	/// Keeps enemies whose type is not listed; an empty type list keeps all.
	/// </summary>
	private AppBaseEnemyController[] ConvertWithOutType( AppBaseEnemyController[] enemyes, AppEnemyData.eEnemyType[] width_out )
	{
		return Array.FindAll<AppBaseEnemyController>( enemyes
		                                              , ( AppBaseEnemyController ec ) => 
		                                              {
			for( int i=0; i<width_out.Length; i++ )
			{
				if( ec.GetEnemyType() == width_out[i] )
				{
					return false;
				}
			}
			
			return true;
		});
	}
	
	/// <summary>
	/// Notifies subscribers, applies the current stop states and attaches every running skill's
	/// effect to the newly active enemy, recording each handle so OnSkillEnd can delete it.
	/// </summary>
	public void OnEnemyActive( AppBaseEnemyController controller )
	{
		if( m_on_enemy_active != null )
		{
			m_on_enemy_active( controller );
		}


		controller.SetEffectStop( m_flag.IsOn( (int)eFlag.EffectStopEnemy ), false );
		controller.SetStop( m_flag.IsOn( (int)eFlag.StopEnemy ), false );


		//エネミーの状態に合わせてスキルのエフェクトの方も変える 
		foreach( AppBaseEnemySkillTask key in m_active_skill_and_effect.Keys )
		{
			long effect_id =  key.AddEffect( controller.GetModelAnimatorGameObject() );
			
			m_active_skill_and_effect[key].Add( effect_id );
		}
	}
	
	public void DeleteOnEnemyActiveEvent( OnEnemyActiveDelegate delete_function )
	{
		m_on_enemy_active -= delete_function;
	}
	
	public void RegistrOnEnemyActiveEvent( OnEnemyActiveDelegate add_function )
	{
		m_on_enemy_active += add_function;
	}
	
	/// <summary>
	/// Forwards the damage to the scene as OtherWeaponDamage; nothing happens without a delegate.
	/// </summary>
	public void DamageListEnemy( AppBaseEnemyController[] list, int damage )
	{
		if( m_on_list_enemy_damage != null )
		{
			m_on_list_enemy_damage( list, damage, AppSkillDataHelper.eBubleAttackType.OtherWeaponDamage );
		}
	}

	
	
	public void SetBubleHitDelegate( AppGameScene.OnBubleHitEnemyDelegate on_buble_hit )
	{
		m_on_buble_hit = on_buble_hit;
	}
	
	public void OnBubleHitEnemy( AppEnemyCollider collier, AppBaseEnemyController controller, AppBaseBuble buble )
	{
		if( m_on_buble_hit != null )
		{
			m_on_buble_hit( collier, controller, buble );
		}
	}
	
	
	
	public string GetGenocideIDList()
	{
		return m_genocide_id_list;
	}


	//---


	public void OnSkillEnd( AppBaseEnemySkillTask end_skill )
	{
		// Only EffectStop and Stop change state here, clearing their flag and releasing every
		// controller; all types then fall through to the effect cleanup.
		switch( end_skill.GetSkillType() )
		{
		case AppSkillDataHelper.eSkillType.Attack: break;
		case AppSkillDataHelper.eSkillType.Poison: break;
		case AppSkillDataHelper.eSkillType.ExpandingScope: break;
		case AppSkillDataHelper.eSkillType.StrengtheningWeapons: break;
		case AppSkillDataHelper.eSkillType.Sniper: break;
		case AppSkillDataHelper.eSkillType.Infinite: break;
		case AppSkillDataHelper.eSkillType.CondensationBullets: break;
		case AppSkillDataHelper.eSkillType.EntireAttack: break;
		case AppSkillDataHelper.eSkillType.KnockBack: break;
		case AppSkillDataHelper.eSkillType.ReloadAmmo: break;
		case AppSkillDataHelper.eSkillType.RapidWeapon: break;
		case AppSkillDataHelper.eSkillType.Comfort: break;
		case AppSkillDataHelper.eSkillType.SkillResuscitation: break;
		case AppSkillDataHelper.eSkillType.StrengtheningBack: break;
		case AppSkillDataHelper.eSkillType.EffectStop:

			m_flag.Off( (int)eFlag.EffectStopEnemy );

			//召喚されたユニットにも状態を伝える
			if( m_enemy_controller_list != null )
			{
				for( int i=0; i<m_enemy_controller_list.Length; i++ )
				{
					m_enemy_controller_list[i].SetEffectStop( false );
				}
			}
			break;

		case AppSkillDataHelper.eSkillType.Slow:
			break;

		case AppSkillDataHelper.eSkillType.Stop:

			m_flag.Off( (int)eFlag.StopEnemy );
			
			//召喚されたユニットにも状態を伝える
			if( m_enemy_controller_list != null )
			{
				for( int i=0; i<m_enemy_controller_list.Length; i++ )
				{
					m_enemy_controller_list[i].SetStop( false );
				}
			}
			break;
		default: break;
		}

		//スキルが終わったのでスキルのエフェクトの方も削除する 
		if( m_active_skill_and_effect.ContainsKey( end_skill ) )
		{
			// Deletes the effects OnSkillStart and OnEnemyActive attached for this skill, then
			// forgets the skill.
			for( int i=0; i<m_active_skill_and_effect[end_skill].Count; i++ )
			{
				aeEffectManager.Delete( m_active_skill_and_effect[end_skill][i] );
			}
			m_active_skill_and_effect.Remove( end_skill );
		}
	}

	/// <summary>
	/// A task already registered is ignored; otherwise its effect is attached to each active enemy
	/// and the handles recorded, with an empty list when no wave is built.
	/// </summary>
	public void OnSkillStart( AppBaseEnemySkillTask start_skill )
	{
		if( m_active_skill_and_effect.ContainsKey( start_skill ) )
		{
			return;
		}

		AppBaseEnemyController[] active_enemyes = GetActiveEnemyes();
		List<long> effect_list = new List<long>();

		if( active_enemyes != null )
		{
			for( int i=0;i<active_enemyes.Length; i++ )
			{
				effect_list.Add( start_skill.AddEffect( active_enemyes[i].GetModelAnimatorGameObject() ) );
			}
		}

		m_active_skill_and_effect.Add( start_skill, effect_list );
	}

	/// <summary>
	/// Poison enemies are skipped. Standby ones are rewound by the value, active ones that can move
	/// start a knock back with margin 1.0, and the rest are left alone.
	/// </summary>
	public void SetAllKnockBack( int knock_back_value )
	{
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i].GetEnemyType() == AppEnemyData.eEnemyType.Poison )
			{
				continue;
			}

			//移動中のエネミー
			if( m_enemy_controller_list[i].GetStatus() == AppBaseEnemyController.eEnemyStatus.Standby )
			{
				m_enemy_controller_list[i].Rewind( knock_back_value );
			}
			else if( m_enemy_controller_list[i].GetActive() && m_enemy_controller_list[i].GetMovelyty() > 0.0f )
			{
				m_enemy_controller_list[i].SetNockBackMargin( 1.0f );
				m_enemy_controller_list[i].StartKnockBack( knock_back_value );
			}
		}
	}



	
	
	public override void Release()
	{
		base.Release();
		
		if( m_master_object != null )
		{
			aeGameObject.Delete( m_master_object );
			m_master_object = null;
		}
		
		m_enemy_controller_list = null;
		m_download_list = null;
		m_data_list = null;
		
		m_on_enemy_attack = null;
		m_on_list_enemy_damage = null;
		m_on_buble_hit = null;
		m_on_enemy_nock_down = null;
		
		m_camera = null;
		// m_flag becomes null, so no flag-reading method may be called after Release.
		m_flag = null;
		m_gauge_prefab = null;
		
		m_skill_manager = null;

		m_on_enemy_active = null;

		//----

		m_boss_gauge_prefab = null;

		//----

		m_on_drop_item = null;
		m_active_skill_and_effect = null;

		m_last_attack_enemy = null;

		//----

		m_popup_data_list= null;
		m_popup_texture= null;
		m_show_popup_data_list= null;

		//---

		m_enemy_object_cache= null;

		//----

		m_idle_effects =  null;

		//----

		m_disapper_effect.Dispose();
		m_disapper_effect = null;

		//----
		m_actions = null;

		//----
		
		AppEnemyAssetManager.GetInstance().ReleaseAssets();
	}
	
	
	/// <summary>
	/// Projects the point found by subtracting the camera-rotated offset, which lies 7.5 units down
	/// and 28 units back along the camera's own axes.
	/// </summary>
	public Vector3 GetDeadLinePosition()
	{
		Vector3 diff = m_camera.transform.rotation * new Vector3( 0.0f, DEAD_LINE_HEIGHT, CAMERA_DISTANCE );
		
		Vector3 work_position = m_camera.transform.position - diff;
		
		return aeScreenHelper.GetPositionToScreen( m_camera, work_position );
	}

	public int GetRestCount()
	{
		return m_rest_count;
	}


	/// <summary>
	/// Staggers deaths: with two controllers already in DieWait the new one waits 0.25 × 2 = 0.5;
	/// with none it waits 0.
	/// </summary>
	public void DieStart( AppBaseEnemyController enemy )
	{
		int die_count = 0;
		for( int i=0; i<m_enemy_controller_list.Length; i++ )
		{
			if( m_enemy_controller_list[i].GetStatus() == AppBaseEnemyController.eEnemyStatus.DieWait )
			{
				die_count++;
			}
		}

		enemy.SetDieTime( DIE_WAIT_TIME * die_count );
	}


	/// <summary>
	/// Stops at COMBO_MAX; SetComboCount sets any value without this cap.
	/// </summary>
	public void AddCombo()
	{
		if( m_combo_counter < COMBO_MAX )
		{
			m_combo_counter ++;
		}
	}

	public int GetComboCount()
	{
		return m_combo_counter;
	}

	public void SetComboCount( int combo )
	{
		m_combo_counter = combo;
	}

	public void ComboReset()
	{
		m_combo_counter = 0;
	}

	/// <summary>
	/// True from CreateWaveEnemy for a wave with unseen tutorials until StartTutorial runs.
	/// </summary>
	public bool HasFirstShowEnemy()
	{
		return m_flag.IsOn( (int)eFlag.ShowTutorial );
	}

	public bool HasTutorialEnd()
	{
		return m_flag.IsOn( (int)eFlag.TutorialEnded );
	}

	/// <summary>
	/// Reuses a pooled idle effect whose object is inactive by pointing it at the new target;
	/// otherwise creates one under the master object and adds it to the pool.
	/// </summary>
	public void RegistIdleEffect( aeEffectFileName.eList effect, GameObject game_object )
	{
		if( !m_idle_effects.ContainsKey( effect ) )
		{
			m_idle_effects.Add( effect, new List<AppEnemyIdleEffect>() );
		}

		AppEnemyIdleEffect idle_effect = m_idle_effects[effect].Find( ( AppEnemyIdleEffect serch ) =>
		                                                             {
			return !serch.gameObject.activeSelf;
		});

		if( idle_effect == null )
		{
			idle_effect = AppEnemyIdleEffect.Create( m_master_object, effect, game_object );
			m_idle_effects[effect].Add( idle_effect );
		}
		else
		{
			idle_effect.SetTarget( game_object );
		}
	}

	/// <summary>
	/// Queued for Execution, which runs one action per active frame.
	/// </summary>
	public void RegistrAction( Action action )
	{
		m_actions.Add( action );
	}
}
