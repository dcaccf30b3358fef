/*
 * Holds every setting for one playback of a sound: clip, base volume, master and group volume
 * rates, priority, loop flag, pitch, pan, pause and replay fade times, a fixed position or a
 * Transform to follow, and an end callback. Because it is a struct, each assignment or argument
 * pass copies it. A channel that plays a sound keeps its own copy, so a change made through one
 * copy does not reach the others. Values are only stored and returned, with no checking or
 * clamping.
 */
using UnityEngine;

// いろいろな情報を細かく設定できるようにしておく
namespace aeSound
{
	public struct stSoundData
	{
		private AudioClip  m_clip;                  // クリップ
		private float      m_volume;                // ボリューム
		private float      m_master_group_volume_rate;  // マスターグループのボリューム
		private float      m_group_volume_rate;     // グループのボリューム
		private int        m_priority;              // プライオリティー
		private bool       m_loop;                  // ループさせるかどうか
		private float      m_pitch;                 // ピッチ
		private float      m_pan;                   // パン
		/// <summary>
		/// Used as the fade-out length when a playing sound is paused.
		/// </summary>
		private float      m_pause_time;            // ポーズするまで時間
		/// <summary>
		/// Used as the fade-in length when a paused sound is played again.
		/// </summary>
		private float      m_replay_time;           // 再生が始まるまでの時間
		private Vector3    m_position;              // 位置
		private Transform  m_transform;             // 位置を合わせるTransform
		/// <summary>
		/// Parameterless callback that the channel holding the sound runs when the sound ends or is
		/// stopped, then clears.
		/// </summary>
		public delegate void CallBack();            // デリゲート
		private CallBack   m_call_back;             // CallBack

		// 初期化
		public void Initialize()
		{
			m_clip     = null;
			m_volume   = 0.0f;
			// Both rates start at 0. The played volume is the product of the volume and both
			// rates, so a sound stays silent until these rates are set.
			m_master_group_volume_rate = 0.0f;
			m_group_volume_rate = 0.0f;
			m_priority = 0;
			m_loop     = false;
			// Pitch is the only field reset to a non-zero value; a plain new stSoundData() leaves
			// it at 0, so Initialize must run first.
			m_pitch    = 1.0f;
			m_pan      = 0.0f;
			m_pause_time = 0.0f;
			m_replay_time = 0.0f;
			m_position = Vector3.zero;
			m_transform = null;
			m_call_back = null;
		}
		// クリップを取得
		public AudioClip GetClip()
		{
			return m_clip;
		}
		// クリップをセット
		public void SetClip(AudioClip clip)
		{
			m_clip = clip;
		}
		// ボリュームを取得
		public float GetVolume()
		{
			return m_volume;
		}
		// ボリュームをセット
		public void SetVolume(float volume)
		{
			m_volume = volume;
		}
		// マスター・グループのボリュームを取得
		public float GetMasterGroupVolumeRate()
		{
			return m_master_group_volume_rate;
		}
		// マスター・グループのボリュームをセット
		public void SetMasterGroupVolumeRate(float rate)
		{
			m_master_group_volume_rate = rate;
		}
		// グループのボリュームを取得
		public float GetGroupVolumeRate()
		{
			return m_group_volume_rate;
		}
		// グループのボリュームをセット
		public void SetGroupVolumeRate(float rate)
		{
			m_group_volume_rate = rate;
		}
		// プライオリティーを取得
		public int GetPriority()
		{
			return m_priority;
		}
		// プライオリティーをセット
		public void SetPriority(int priority)
		{
			m_priority = priority;
		}
		// ループかどうか取得
		public bool IsLoop()
		{
			return m_loop;
		}
		// ループさせるかどうかをセット
		public void SetLoop(bool loop)
		{
			m_loop = loop;
		}
		// ピッチを取得
		public float GetPitch()
		{
			return m_pitch;
		}
		// ピッチをセット
		public void SetPitch(float pitch)
		{
			m_pitch = pitch;
		}
		// パンを取得
		public float GetPan()
		{
			return m_pan;
		}
		// パンをセット
		public void SetPan(float pan)
		{
			m_pan = pan;
		}
		// ポーズさせるまで時間を取得
		public float GetPauseTime()
		{
			return m_pause_time;
		}
		// ポーズさせるまで時間をセット
		public void SetPauseTime(float pause_time)
		{
			m_pause_time = pause_time;
		}
		// 再生が始まるまでの時間を取得
		public float GetRePlayTime()
		{
			return m_replay_time;
		}
		// 再生が始まるまでの時間をセット
		public void SetRePlayTime(float replay_time)
		{
			m_replay_time = replay_time;
		}
		// 位置を取得
		public Vector3 GetPosition()
		{
			return m_position;
		}
		// 位置をセット
		public void SetPosition(Vector3 position)
		{
			m_position = position;
		}
		// Transformを取得
		public Transform GetTransform()
		{
			return m_transform;
		}
		// Transformをセット
		public void SetTransform(Transform transform)
		{
			m_transform = transform;
		}
		// コールバックを取得
		public CallBack GetCallBack()
		{
			return m_call_back;
		}
		// コールバックをセット
		public void SetCallBack(CallBack call_back)
		{
			m_call_back = call_back;
		}
	}
}
