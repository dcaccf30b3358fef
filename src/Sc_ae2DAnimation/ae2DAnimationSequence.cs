/*
 * Runs a named list of timed commands against one GameObject and fires each command once, when the
 * play time reaches its begin time. AddSequence registers command arrays by key and SetObject sets
 * the target. Play resets the timers and the per-command flags, and Execution is then called once
 * per frame. A fired command plays a sound, changes the object's active state or starts a shake of
 * the nearest ancestor that has a UIAnchor. Playback counts as finished once no command is pending
 * and the shake timer has run out.
 */
using System.Collections.Generic;
using UnityEngine;
using aeUnityEngine ;

namespace aeAnimationSystem
{
	/// <summary>
	/// コンポーネント.アニメーションシーケンスの実行.
	/// </summary>
	public class ae2DAnimationSequence : aeBase
	{
		/// <summary>
		/// ステート.
		/// </summary>
		protected enum		eState
		{
			/// <summary>
			/// Used as a bit index in m_state_flag: Execution sets it when nothing is left to do,
			/// and Play clears it.
			/// </summary>
			PlayEnd	= 0,	// 再生完了.
		} ;

		/// <summary>
		/// フラグのビット数(intになるので.
		/// </summary>
		private const int			FLAG_BIT_MAX		= 32 ;

		/// <summary>
		/// シーケンス命令.
		/// </summary>
		protected Dictionary<string, ae2DAnimationSequenceCommand[]>		m_commands			= null ;    
		/// <summary>
		/// アニメーション名.
		/// </summary>
		protected string												m_animation_name	= "" ;
		/// <summary>
		/// 再生カウンタ.
		/// </summary>
		protected float													m_time				= 0.0f ;

		/// <summary>
		/// 速度の種類.
		/// </summary>
		protected aeSpeedRate.eType				m_speed_type	= aeSpeedRate.eType.Anything ;

		/// <summary>
		/// 状態ビット.
		/// </summary>
		protected aeFlag						m_state_flag	= null ;
		/// <summary>
		/// 命令ビット配列.
		/// </summary>
		protected aeFlag[]						m_command_flag	= null ;

		/// <summary>
		/// 管理下にあるオブジェクト.
		/// </summary>
		protected GameObject		m_object			= null ;

		/// <summary>
		/// シェイク振動量.
		/// </summary>
		protected Vector2			m_shake_move		= Vector2.zero ;
		/// <summary>
		/// シェイク方向.
		/// </summary>
		protected aeAnimationSequenceCommand.eShakeType	m_shake_type		= aeAnimationSequenceCommand.eShakeType.None ;
		/// <summary>
		/// シェイク振動強さ.
		/// </summary>
		protected Vector2			m_shake_power		= Vector2.zero ;
		/// <summary>
		/// シェイク秒数.
		/// </summary>
		protected float				m_shake_time		= 0.0f ;
		/// <summary>
		/// シェイクタイマー.
		/// </summary>
		protected float				m_shake_timer		= 0.0f ;
		/// <summary>
		/// シェイクの減衰.
		/// </summary>
		protected bool				m_shake_attenuation	= false ;
		/// <summary>
		/// 乱数.
		/// </summary>
		protected static aeXorShiftGenerator		m_random	= null ;

		/// <summary>
		/// アンカーのトランスフォーム.
		/// </summary>
		protected Transform			m_anchor_transform	= null ;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ae2DAnimationSequence() : base()
		{
			m_commands		= new Dictionary<string, ae2DAnimationSequenceCommand[]>() ;
			m_state_flag	= new aeFlag() ;
		}

		/// <summary>
		/// 解放.
		/// </summary>
		public override void Dispose()
		{
			if( m_commands != null )
			{
				m_commands.Clear() ;
				m_commands = null ;
			}
			if( m_command_flag != null )
			{
				m_command_flag		= null ;
			}
			if( m_anchor_transform != null )
			{
				m_anchor_transform	= null ;
			}
		}

		/// <summary>
		/// 速度の種類を設定.
		/// </summary>
		public void SetSpeedType( aeSpeedRate.eType type )
		{
			m_speed_type = type ;
		}

		/// <summary>
		/// オブジェクトを登録.
		/// </summary>
		/// <param name="obj">Object.</param>
		public void SetObject( GameObject obj )
		{
			m_object = obj ;
		}

		/// <summary>
		/// 再生.
		/// </summary>
		public void Play( string animation_name )
		{
			m_time				= 0.0f ;
			m_animation_name	= animation_name ;
			m_shake_time		= 0.0f ;
			m_shake_timer		= 0.0f ;
			m_shake_move		= Vector2.zero ;

			m_state_flag.Clear() ;

			if( m_commands != null &&
				m_commands.ContainsKey( m_animation_name ) == true )
			{
				// フラグを組み上げる.
				int			size	= Mathf.CeilToInt( (float)(m_commands[ m_animation_name ].Length )/(float)FLAG_BIT_MAX ) ;
				// One aeFlag holds 32 command bits, so size is the command count divided by 32,
				// rounded up. For example, 40 commands need 2 flags, and command 35 sits at flag
				// 1, bit 3. The array is replaced only when it is too small, so a shorter sequence
				// reuses the larger array and just clears every flag in it.
				if( m_command_flag == null ||
					size > m_command_flag.Length )
				{
					// まだ出来ていなくてビットが足りないときを前提にする.
					m_command_flag	= new aeFlag[ size ] ;
					for( int i = 0; i < m_command_flag.Length; i ++ )
					{
						m_command_flag[ i ]	= new aeFlag() ;
					}
				}

				for( int i = 0; i < m_command_flag.Length; i ++ )
				{
					m_command_flag[ i ].Clear() ;
				}
			}

			// The generator is static, so one instance, created on the first Play of any sequence,
			// feeds every shake.
			if( m_random == null )
			{
				// 乱数を作成.
				m_random = new aeXorShiftGenerator() ;
			}
		}

		/// <summary>
		/// コマンドシーケンス追加.
		/// </summary>
		public void AddSequence( string key, ae2DAnimationSequenceCommand[] sequence )
		{
			if( m_commands == null ||
				m_commands.ContainsKey( key ) == true )
			{
				// 登録できない.
				return ;
			}

			m_commands.Add( key, sequence ) ;
		}

		/// <summary>
		/// 再生完了しているか？.
		/// </summary>
		public bool IsPlayEnd()
		{
			// A name with no registered sequence counts as finished, so Execution returns at once
			// after Play with an unknown name.
			return ( ( m_commands.ContainsKey( m_animation_name ) == false ) || m_state_flag.Check( (int)eState.PlayEnd ) == true ) ;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public void Execution()
		{
			if( IsPlayEnd() == true )
			{
				// 再生したくないので再生しない.
				return ;
			}

			int				flag_no			= 0 ;
			int				bit_no			= 0 ;
			// Set true when any command's begin time is still ahead, which keeps PlayEnd off at
			// the end of this frame.
			bool			work_end		= false ;

			float			delta_time		= aeUnityEngine.aeTime.GetDeltaTime() * aeSpeedRate.GetRate( m_speed_type ) ;

			m_time	+= delta_time ;

			ae2DAnimationSequenceCommand[]			commands	= m_commands[ m_animation_name ] ;

			// Commands are not assumed to be sorted: each one is checked on its own, so a late
			// entry near the front does not hold back later entries that are already due.
			for( int i = 0; i < commands.Length; i ++ )
			{
				if( m_command_flag[ flag_no ].Check( bit_no ) == true )
				{
					bit_no ++ ;
					if( bit_no >= FLAG_BIT_MAX )
					{
						// フラグを次のフィールドに.
						flag_no ++ ;
						bit_no		= 0 ;
					}
					continue ;
				}

				// Every due command fires in the same frame, so a long frame can fire several at
				// once. A command at BEGIN_TIME 0 fires on the first Execution after Play.
				if( m_time >= commands[ i ].BEGIN_TIME )
				{
					switch( commands[ i ].COMMAND )
					{
						case ae2DAnimationSequenceCommand.eCommand.Bgm:
						{
							aeSoundManager.GetBGM().ChangePlay( commands[ i ].SOUND_FILE, commands[ i ].FADE_TIME ) ;
							break ;
						}

						case ae2DAnimationSequenceCommand.eCommand.Se:
						{
							aeSoundManager.GetSE().Play( commands[ i ].SOUND_FILE ) ;
							break ;
						}

						case ae2DAnimationSequenceCommand.eCommand.Voice:
						{
							aeSoundManager.GetVoice().Play( commands[ i ].SOUND_FILE ) ;
							break ;
						}

						case ae2DAnimationSequenceCommand.eCommand.SpriteChange:
						{
							break ;
						}
						
						case ae2DAnimationSequenceCommand.eCommand.AnchorShake:
						{
							// シェイク情報をセット.
							SetAnchorTransform() ;
							// Both fields get SHAKE_TIME: m_shake_time stays as the total for
							// ShakeAnchor's progress ratio, while m_shake_timer counts down. A new
							// shake replaces any running one.
							m_shake_time		= commands[ i ].SHAKE_TIME ;
							m_shake_timer		= commands[ i ].SHAKE_TIME ;
							m_shake_type		= commands[ i ].SHAKE_TYPE ;
							m_shake_attenuation	= commands[ i ].SHAKE_ATTENUATION ;
							// 前回の振動量を０にして移動を相殺する.
							m_shake_move	= Vector2.zero ;
							// シェイク方向から振動量をセット.
							switch( m_shake_type )
							{
								// With eShakeType.None no case below runs, and m_shake_power keeps
								// the values of the previous shake.
								case aeAnimationSequenceCommand.eShakeType.Horizon:
								{
									m_shake_power.x	= commands[ i ].SHAKE_POWER ;
									m_shake_power.y	= 0.0f ;
									break ;
								}
								
								case aeAnimationSequenceCommand.eShakeType.Vertical:
								{
									m_shake_power.x	= 0.0f ;
									m_shake_power.y	= commands[ i ].SHAKE_POWER ;
									break ;
								}
								
								case aeAnimationSequenceCommand.eShakeType.Both:
								{
									m_shake_power.x	= commands[ i ].SHAKE_POWER ;
									m_shake_power.y	= commands[ i ].SHAKE_POWER ;
									break ;
								}
							}
							
							break ;
						}
	
						case ae2DAnimationSequenceCommand.eCommand.Active:
						{
							aeGameObject.SetActive( m_object, commands[ i ].ACTIVE_FLAG ) ;
							break ;
						}
					}

					// 実行した命令をフラグに保存.
					m_command_flag[ flag_no ].On( bit_no ) ;
				}
				else
				{
					work_end = true ;
				}

				bit_no ++ ;
				if( bit_no >= FLAG_BIT_MAX )
				{
					// フラグを次のフィールドに.
					flag_no ++ ;
					bit_no		= 0 ;
				}
			}
			
			// The call that takes the timer to zero or below also puts the anchor back to its base
			// position.
			if( m_shake_timer > 0.0f )
			{
				ShakeAnchor() ;
			}

			// With work_end false and the timer at zero the flag is set, and every later Execution
			// returns at once until the next Play.
			m_state_flag.Set( (int)eState.PlayEnd, ( work_end == false && m_shake_timer <= 0.0f ) ) ;
		}


		/// <summary>
		/// アンカーの振動.
		/// </summary>
		private void ShakeAnchor()
		{
			// The progress ratio is elapsed time over total shake time: with SHAKE_TIME 0.5, once
			// the timer falls to 0.4 the ratio is 0.2.
			m_shake_timer -= aeUnityEngine.aeTime.GetDeltaTime() * aeSpeedRate.GetRate( m_speed_type ) ;

			// どれぐらい秒数回ってきた？.
			float	value		= ( m_shake_time - m_shake_timer ) / m_shake_time ;
			
			// The lerp starts from the current power, so the cut compounds: power 10 at ratio 0.2
			// becomes 8, then at ratio 0.4 becomes 4.8, and it reaches 0 when the ratio hits 1.
			if( m_shake_attenuation == true )
			{
				// 減衰させる.
				m_shake_power.x	= Mathf.Lerp( m_shake_power.x, 0, value ) ;
				m_shake_power.y	= Mathf.Lerp( m_shake_power.y, 0, value ) ;
			}

			float	vibration_x		= m_random.Range( -m_shake_power.x, m_shake_power.x ) ;
			float	vibration_y		= m_random.Range( -m_shake_power.y, m_shake_power.y ) ;

			if( m_shake_timer <= 0.0f )
			{
				// 終了時は元の位置に戻す.
				vibration_x		= 0.0f ;
				vibration_y		= 0.0f ;
			}
			
			if( m_anchor_transform != null )
			{
				// Last frame's offset is subtracted before the new one is added, so the anchor
				// stays centred on its base position. If no UIAnchor ancestor was found, the timer
				// still runs down but nothing moves.
				m_anchor_transform.localPosition	= new Vector3( m_anchor_transform.localPosition.x - m_shake_move.x + vibration_x,
																	m_anchor_transform.localPosition.y - m_shake_move.y + vibration_y,
																	m_anchor_transform.localPosition.z ) ;
			}

			m_shake_move.x		= vibration_x ;
			m_shake_move.y		= vibration_y ;
		}

		/// <summary>
		/// アンカートランスフォームをセット.
		/// </summary>
		private void SetAnchorTransform()
		{
			// A found anchor is cached for later shakes. A search that finds nothing leaves the
			// field null, so the next shake searches again, starting from the parent of m_object.
			if( m_anchor_transform != null )
			{
				// すでにセットしてある.
				return ;
			}

			GameObject	parent	= aeGameObject.GetParentObject( m_object ) ;

			while( true )
			{
				if( parent == null )
				{
					break ;
				}
				if( parent.GetComponent<UIAnchor>() != null )
				{
					m_anchor_transform = parent.transform ;
					break ;
				}
				parent = aeGameObject.GetParentObject( parent ) ;
			}

			return ;
		}
	}
}
