/*
 * Shows the banner that opens a wave: the normal banner with its wave number, the last-wave
 * banner, or the retry banner. The panel fades in over one second, an optional boss warning plays,
 * and StartAlphaOut later fades the panel out. The constructor registers the object with the task
 * manager, and the timing depends on Execution being called repeatedly. Create must run before any
 * Start call, because it loads all four prefabs under one parent and hides them. Each Start method
 * activates one panel and records it in m_playing_panel, which the fade states then change.
 * IsPlaying reports whether the state machine has left None.
 */
using UnityEngine;
using aeUnityEngine;

public class AppWaveStartProduction : aeObjectTask
{
	/// <summary>
	/// After StartAlphaIn the order is AlphaIn, then BossWarning only when a boss is flagged, then
	/// BossWarningWait only on tutorial stages, then None. AlphaOut is entered only through
	/// StartAlphaOut.
	/// </summary>
	public enum eStatus{
		AlphaIn,
		BossWarning,
		BossWarningWait,
		AlphaOut,
		None,
	}

	private const string NORMAL_WAVE = "2D/UI/Prefab/UIP_game_WAVE";
	private const string LAST_WAVE = "2D/UI/Prefab/UIP_LASTWAVE";
	private const string BOSS_WARNING = "2D/UI/Prefab/UIP_BossWarning";
	private const string RETRY_WAVE = "2D/UI/Prefab/UIP_RetryWave";

	private const string PRODUCTION_PARENT_NAME = "__AppWaveProduction";

	private const float ALPHAIN_TIME = 1.0f;
	private const float TUTORIAL_BOSS_WAIT_TIME = 2.0f;
	private const float ALPHAOUT_TIME = 0.75f;

	/// <summary>
	/// Bit indices into m_flag. StartAlphaIn sets BossActive and StartAlphaOut clears it.
	/// TutorialStage is fixed by the constructor.
	/// </summary>
	private enum eFlag{
		BossActive,
		TutorialStage
	};

	private AppWaveStartProduction.eStatus m_status = eStatus.None;

	private APP2DIndicativeComponent m_wave_num;

	private GameObject m_production_parent;
	private UIPanel m_normal_wave_panel;
	private UIPanel m_last_wave_panel;
	private UIPanel m_retry_wave_panel;
	private UIPanel m_playing_panel;
	private aeUIAnimationComponent m_boss_animation;

	private AppTweenAlpha m_tween_alpha;

	private float m_timer;

	private aeFlag m_flag;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppWaveStartProduction( bool tutorial_flag )
	{
		// Registers with the task manager at priority 100, which is what drives Execution for the
		// fades.
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);

		m_flag = new aeFlag();
		if (tutorial_flag)
		{
			m_flag.On((int)eFlag.TutorialStage);
		}
	}

	/// <summary>
	/// 作る
	/// </summary>
	public void Create()
	{

		long panel_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );

		// One parent object holds all the banners, so Release can remove them together with a
		// single Delete.
		m_production_parent = aeGameObject.Create( PRODUCTION_PARENT_NAME );

		aeLayerManager.SetGameObjectToPanel( panel_id, m_production_parent );

		Transform parent_trans = m_production_parent.transform;
		parent_trans.localPosition = Vector3.zero;
		parent_trans.localScale = Vector3.one;


		GameObject normal_wave = aeResource.Load<GameObject>( NORMAL_WAVE, true );

		Transform prefab_trans = normal_wave.transform;
		prefab_trans.parent = parent_trans;
		prefab_trans.localPosition = Vector3.zero;
		prefab_trans.localScale = Vector3.one;

		m_normal_wave_panel = aeGameObject.GetComponent<UIPanel>( normal_wave );
		// Only the normal-wave prefab is searched for the number display, so only StartNormalWave
		// sets a number.
		m_wave_num = normal_wave.GetComponentInChildren<APP2DIndicativeComponent>();
		normal_wave.SetActive( false );

		GameObject last_wave = aeResource.Load<GameObject>( LAST_WAVE, true );

		prefab_trans = last_wave.transform;
		prefab_trans.parent = parent_trans;
		prefab_trans.localPosition = Vector3.zero;
		prefab_trans.localScale = Vector3.one;
		
		m_last_wave_panel = aeGameObject.GetComponent<UIPanel>( last_wave );
		last_wave.SetActive( false );

		GameObject retry_wave = aeResource.Load<GameObject>( RETRY_WAVE, true );

		prefab_trans = retry_wave.transform;
		prefab_trans.parent = parent_trans;
		prefab_trans.localPosition = Vector3.zero;
		prefab_trans.localScale = Vector3.one;
		
		m_retry_wave_panel = aeGameObject.GetComponent<UIPanel>( retry_wave );
		retry_wave.SetActive( false );

		GameObject boss_warning = aeResource.Load<GameObject>( BOSS_WARNING, true );

		// The animation and the alpha tween both come from the boss-warning prefab's root object.
		m_boss_animation = aeGameObject.GetComponent<aeUIAnimationComponent>( boss_warning );

		prefab_trans = boss_warning.transform;
		prefab_trans.parent = parent_trans;
		prefab_trans.localPosition = Vector3.zero;
		prefab_trans.localScale = Vector3.one;

		m_tween_alpha = aeGameObject.GetComponent<AppTweenAlpha>( boss_warning );

		boss_warning.SetActive( false );
	}

	public void StartNormalWave( int num, bool contains_boss )
	{

		m_normal_wave_panel.gameObject.SetActive( true );
		m_playing_panel = m_normal_wave_panel;

		m_wave_num.SetNum( num );

		StartAlphaIn( contains_boss );
	}

	public void StartLastWave( bool contains_boss )
	{

		m_last_wave_panel.gameObject.SetActive( true );
		m_playing_panel = m_last_wave_panel;

		StartAlphaIn( contains_boss );
	}

	/// <summary>
	/// リトライウェーブの演出を開始する
	/// </summary>
	public void StartRetryWave( bool contains_boss )
	{
		// SE を鳴らす
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeWaveStart);

		m_retry_wave_panel.gameObject.SetActive( true );
		m_playing_panel = m_retry_wave_panel;

		StartAlphaIn( contains_boss );
	}

	/// <summary>
	/// Resets the timer so that AlphaIn fades from zero. With a boss, it starts the warning
	/// animation at full alpha, plays the boss-wave SE instead of the normal one, and sets
	/// BossActive so that Execution moves on to BossWarning after the fade-in.
	/// </summary>
	public void StartAlphaIn( bool contains_boss )
	{
		m_status = eStatus.AlphaIn;
		m_timer = 0f;

		if( contains_boss )
		{
			m_boss_animation.SetActiveAnimation( true, null );
			m_tween_alpha.ALPTHA = 1f;

			m_flag.On( (int)eFlag.BossActive );

			aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_bosswave_start );
		}
		else
		{
			// SE を鳴らす
			aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeWaveStart);
		}
	}

	public void StartAlphaOut()
	{
		m_status = eStatus.AlphaOut;
		m_timer = 0f;

		// The boss animation is stopped only if it is still flagged, so calling this twice does
		// not touch it again.
		if( m_flag.IsOn( (int)eFlag.BossActive ) )
		{
			m_boss_animation.SetActiveAnimation( false, null );
			m_flag.Off( (int)eFlag.BossActive );
		}
	}

	public override void Execution ()
	{
		base.Execution ();

		switch( m_status )
		{
			case eStatus.AlphaIn:

					// Alpha grows linearly with the timer. After 0.4 s the alpha is 0.4, and once
					// the timer passes 1.0 s the alpha is pinned to exactly 1, so the last frame's
					// overshoot does not leave the panel partly transparent.
					m_timer += aeTime.GetDeltaTime();

					if( m_timer > ALPHAIN_TIME )
					{

						if( m_flag.IsOn( (int)eFlag.BossActive ) )
						{
							m_status = eStatus.BossWarning;
						}
						else
						{
							m_status = eStatus.None;
						}

						m_playing_panel.alpha = 1f;
					}
					else
					{
						m_playing_panel.alpha = m_timer / ALPHAIN_TIME;
					}

				break;

			case eStatus.BossWarning:

					// Waits until the warning animation stops. Tutorial stages then add a hold of
					// TUTORIAL_BOSS_WAIT_TIME (2 s) before the state returns to None.
					if( !m_boss_animation.IsPlaying() )
					{
						if( m_flag.IsOn( (int)eFlag.TutorialStage ) )
						{
							m_status = eStatus.BossWarningWait;
							m_timer = 0f;
						}
						else
						{
							m_status = eStatus.None;
						}
					}

				break;

			case eStatus.BossWarningWait:
					
					m_timer += aeTime.GetDeltaTime();

					if( m_timer > TUTORIAL_BOSS_WAIT_TIME )
					{
						m_status = eStatus.None;
					}

				break;

			case eStatus.AlphaOut:
					
					m_timer += aeTime.GetDeltaTime();

					// The fade-out runs for ALPHAIN_TIME, the same one second as the fade-in. At
					// 0.25 s the alpha is 0.75.
					if( m_timer > ALPHAIN_TIME )
					{
						m_status = eStatus.None;
						// The alpha is reset to 1 before the panel is hidden, so a reused panel is
						// not left transparent.
						m_playing_panel.alpha = 1f;

						m_playing_panel.gameObject.SetActive( false );
					}
					else
					{
						m_playing_panel.alpha = 1f - m_timer / ALPHAIN_TIME;
					}

				break;

			case eStatus.None:
					
				break;
		}
	}

	public bool IsPlaying()
	{
		// Reports true during every phase, including AlphaOut.
		return ( m_status != eStatus.None );
	}

	public override void Release ()
	{
		base.Release ();

		if( m_production_parent != null )
		{
			aeGameObject.Delete( m_production_parent );
			m_production_parent = null;
		}

		m_wave_num = null;

		m_production_parent = null; 
		m_normal_wave_panel = null;
		m_last_wave_panel = null;
		m_playing_panel = null;
		m_flag = null;
		m_tween_alpha = null;
		m_boss_animation = null;
	}
}
