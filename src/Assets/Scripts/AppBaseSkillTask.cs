/*
 * Base for timed card skills run by the object task system. The constructor stores the skill data
 * and status callback, registers the task and calls the overridable Initialize; setters then
 * inject the slider, button index, reset callback and skill manager. Subclasses count down in
 * Execution and call OnSkillEnd, which removes button, icon and screen effects, stops the
 * status-up sound, fires the reset callback and sets the SkillEnded flag that IsSkillEnded polls.
 * ResetStatus clears effects so a task can be reused, and the pause hooks stop and restore the
 * sound and icon animations together.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * スキル基底.
 */
public class AppBaseSkillTask : aeObjectTask 
{
	/// <summary>
	/// Returns the skill manager's current status; subclasses skip their countdown while it reports
	/// Hold.
	/// </summary>
	public delegate AppSkillManager.eSkillStatus GetSkillManagerStatusDelegate();

	public enum eFlag
	{
		/// <summary>
		/// Bit index into m_flag, set by OnSkillEnd and not cleared by ResetStatus.
		/// </summary>
		SkillEnded = 0,
	};

	/// <summary>
	/// Horizontal spacing in local units between button icons; see AddButtonIcon for the offset
	/// formula.
	/// </summary>
	private const int ICON_WIDTH = 80;
	
	protected AppSkillManager.OnSkillResetDelegate m_on_reset = null;
	protected AppSkillManagerInterface m_skill_manager_interface;
	protected AppMasterCardSkill m_skill;
	protected AppBaseSkillTask.GetSkillManagerStatusDelegate m_get_status = null;
	protected aeUISliderComponent m_slider;
	protected GameObject[] m_button_effect_parents = null;
	protected int m_id;
	/// <summary>
	/// One handle per button parent, filled by AddButtonEffect; null until that runs.
	/// </summary>
	private long[] m_buttons_effect_handle = null;
	private GameObject[] m_buttons_icon_effect_object = null;
	/// <summary>
	/// A value of -1 means no handle is held; DeleteEffect and the sound methods test for it.
	/// </summary>
	protected long m_screen_effect_handle_id = -1;
	protected long m_status_up_se_handle_id = -1;
	
	protected aeFlag m_flag;

	/// <summary>
	/// AnimationStates disabled by PauseInitializeProcess, then re-enabled and cleared by
	/// PauseTerminateProcess.
	/// </summary>
	private AnimationState[] m_stoped_animations = null;

   
	/**
	 * コンストラクタ
	 */
	public AppBaseSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, GameObject[] button_effect_parents )
	{
		m_skill = skill;
		m_get_status = get_status;
        aeObjectTaskManager.GetInstance().RegistTask( this, 100 );

      	m_button_effect_parents = button_effect_parents;
		m_flag = new aeFlag();
		// Subclasses override Initialize and it runs here, before their constructor bodies; only
		// the fields assigned above are ready, so m_skill can be read but setters such as SetID
		// have not run yet.
		Initialize();
	}
	
	/**
	 * スキル本体設定
	 */
	public void SetGauge( aeUISliderComponent slider )
	{
		m_slider = slider;
	}

	/**
	 * ボタンエフェクト用のID設定
	 */
	public void SetID( int id )
	{
		m_id = id;
	}
	
	/**
	 * スキル終了時の処理.
	 */
	protected virtual void OnSkillEnd()
	{
		DeleteEffect();
		if( m_on_reset != null )
		{
			m_on_reset( this );
		}
		m_flag.On( (int)eFlag.SkillEnded );
	}

	/*
	* 終了したかチェック
	*/
   	public bool IsSkillEnded()
   	{
   		return m_flag.IsOn( (int)eFlag.SkillEnded );
   	}

   	/*
   	* スキル管理のID取得
   	*/
	public int GetID()
	{
		return m_id;
	}

	/*
	* スキル種別取得
	*/
	public AppSkillDataHelper.eSkillType GetSkillType()
	{
		return m_skill.GetTypeID();
	}
	
	/**
	 * 終了.
	 */
	public override void Release()
	{
		// Effects are deleted before the handle array is nulled below, otherwise they could no
		// longer be reached.
		DeleteEffect();
		base.Release();

		m_on_reset = null;
		m_get_status = null;
		m_slider = null;
		m_skill = null;
		m_button_effect_parents = null;
		m_buttons_effect_handle = null;
	}
   
   	/**
   	 * スキルリセットコールバック取得.
   	 */
	public AppSkillManager.OnSkillResetDelegate GetOnSkillResetDelegate()
	{
		return m_on_reset;
	}
	
	/**
	 * スキルリセットコールバック設定.
	 */
	public void SetOnSkillResetDelegate( AppSkillManager.OnSkillResetDelegate on_reset )
	{
		m_on_reset = on_reset;
	}

	/**
	 * 持続時間をリセットして再利用
	 */
	public virtual void ResetStatus()
	{
		//エフェクトの削除
		DeleteEffect();
	}

	/**
	* エフェクトの削除
	*/
	protected void DeleteEffect()
	{
		if( m_buttons_effect_handle != null)
		{
			for( int count=0;count<m_buttons_effect_handle.Length;count++)
			{
				aeEffectManager.Delete( m_buttons_effect_handle[count] );
			}
		}
		if( m_buttons_icon_effect_object != null)
		{
			for( int count=0;count<m_buttons_icon_effect_object.Length;count++)
			{
				aeGameObject.Delete( m_buttons_icon_effect_object[count] );
			}
		}
		if( m_screen_effect_handle_id != -1 )
		{
			aeEffectManager.Delete( m_screen_effect_handle_id );
		}
		if( m_status_up_se_handle_id != -1 )
		{
			aeSoundManager.GetSE().Stop( m_status_up_se_handle_id );
		}
	}

	/**
	* ボタンエフェクト追加
	*/
	protected void AddButtonEffect( aeEffectFileName.eList effect )
	{
		// Reallocated on each call, and m_id must be a valid index into m_button_effect_parents;
		// when the skill is not for all buttons, only slot m_id is filled.
		m_buttons_effect_handle = new long[m_button_effect_parents.Length];
		if( m_skill.GetIsAll() )
		{
			for( int count=0;count<m_buttons_effect_handle.Length;count++)
			{
				m_buttons_effect_handle[count] = aeEffectManager.Regist( effect,
																		m_button_effect_parents[count],
																		null );
			}
		}
		else
		{
			m_buttons_effect_handle[m_id] = aeEffectManager.Regist( effect,
																	m_button_effect_parents[m_id],
																	null );
		}
	}

	/**
	* ボタンにアイコン追加.
	*/
	public void AddButtonIcon( GameObject prefab )
	{
		m_buttons_icon_effect_object = new GameObject[m_button_effect_parents.Length];
		if( m_skill.GetIsAll() )
		{
			for( int count=0;count<m_buttons_icon_effect_object.Length;count++)
			{
				m_buttons_icon_effect_object[count] = aeGameObject.Copy<GameObject>(prefab);
				aeGameObject.AddChild( m_button_effect_parents[count],
										m_buttons_icon_effect_object[count] );
				Transform parent_transform = m_buttons_icon_effect_object[count].transform;
				parent_transform.localScale = Vector3.one;
				parent_transform.localPosition = Vector3.zero;
				
				GameObject icon = aeGameObject.GetObjectChild(m_buttons_icon_effect_object[count],"Icon");
				// Every copy, even in the all-buttons branch, is offset by the task's own m_id
				// rather than the loop index: m_id 0 gives x -80, 1 gives 0, 2 gives 80.
				icon.transform.localPosition = new Vector3( (ICON_WIDTH*m_id)-ICON_WIDTH, icon.transform.localPosition.y, 0 );
			}
		}
		else
		{
			m_buttons_icon_effect_object[m_id] = aeGameObject.Copy<GameObject>(prefab);
			aeGameObject.AddChild( m_button_effect_parents[m_id],
									m_buttons_icon_effect_object[m_id] );
			Transform parent_transform = m_buttons_icon_effect_object[m_id].transform;
			parent_transform.localScale = Vector3.one;
			parent_transform.localPosition = Vector3.zero;
			
			GameObject icon = aeGameObject.GetObjectChild(m_buttons_icon_effect_object[m_id], "Icon");
			icon.transform.localPosition = new Vector3( (ICON_WIDTH*m_id)-ICON_WIDTH, icon.transform.localPosition.y, 0 );
		}
		// Starts only if no status-up sound handle is already held.
		StartSatusUpSE();
	}

	/**
	* 画面エフェクトの設定.
	*/
	public void SetScreenEffectHandleID( long handle )
	{
		m_screen_effect_handle_id = handle;
	}

	/**
	* パワーアップ音スタート.
	*/
	public void StartSatusUpSE()
	{
		// Prevents a second playback while a handle is held.
		if( m_status_up_se_handle_id == -1 )
		{
			m_status_up_se_handle_id = aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_skill_statusup );
		}
	}

	/**
	* パワーアップ音 一時停止.
	*/
	public void PauseStatusUpSE()
	{
		if( m_status_up_se_handle_id != -1 )
		{
			aeSoundManager.GetSE().Pause( m_status_up_se_handle_id );
		}
	}

	/**
	* パワーアップ音 再開.
	*/
	public void ResumeStatusUpSE()
	{
		if( m_status_up_se_handle_id != -1 )
		{
			aeSoundManager.GetSE().RePlay( m_status_up_se_handle_id );
		}
	}

    /**
     * ポーズ時に呼ばれる初期化処理.
     */   
    public override void PauseInitializeProcess()
    {
        base.PauseInitializeProcess();

        PauseStatusUpSE();
		
		if( m_buttons_icon_effect_object != null)
		{
			// Only states that were playing are disabled and remembered, so resuming does not
			// start animations that were already stopped.
			List<AnimationState> list = new List<AnimationState>();
			
			//アニメーション一時停止
			for( int i = 0; i < m_buttons_icon_effect_object.Length; i++ )
			{
				if( m_buttons_icon_effect_object[i] != null ) 
				{
					Animation[] ani = m_buttons_icon_effect_object[i].GetComponentsInChildren<Animation>();
					
					for( int j = 0; j < ani.Length; j++ )
					{
						foreach( AnimationState state in ani[j] )
						{
							if( state.enabled )
							{
								state.enabled = false;
								list.Add(state);
							}
						}
					}
				} 
			}
			
			m_stoped_animations = list.ToArray();
		}
    }
    
    /**
     * ポーズ解除時に呼ばれる終了処理.
     */   
    public override void PauseTerminateProcess()
    {
        base.PauseTerminateProcess();

        //スキルパワーアップ音再開
        ResumeStatusUpSE();
		
		//アニメーションを戻す
		if( m_stoped_animations != null )
		{
			for( int i = 0; i < m_stoped_animations.Length; i++ )
			{
				m_stoped_animations[i].enabled = true;
			}
			// Cleared so that a later resume without a new pause re-enables nothing.
			m_stoped_animations = null;
		}
    }

	/**
	* スキルマネージャのインターフェースをセットする.
	*/
	public void SetSkillManagerInterface( AppSkillManagerInterface skill_manager_interface )
	{
		m_skill_manager_interface = skill_manager_interface;
	}
}
