/*
 * Runs a fixed set of channel objects (aeSoundObject components) under one group GameObject and
 * sends each operation to the channel that holds a given handle. A subclass's Create calls
 * Generate once to build the channels. Callers then turn a file name into stSoundData with
 * GetSoundDataSet, and Play, FadeIn, FadeOut or Fader picks a channel and starts it under a new
 * handle. Handle-based methods find the channel with GetChannel and return false or -1 when no
 * channel matches. The handle counter and the random generator are static, so every group instance
 * shares them.
 */
using UnityEngine;
using aeUnityEngine;
using System;

// いろいろな情報を細かく設定できるようにしておく
namespace aeSound
{
	// SEグループクラス
	public class aeSoundGroupBase : aeBase
	{
		#region メンバ変数定義
		/// <summary>
		/// Copied into each new stSoundData and pushed to every channel by SetMasterVolumeRate.
		/// </summary>
		protected float		   m_master_volume_rate = 1.0f;      // マスターボリュームのレート
		protected float        m_group_volume_rate = 1.0f;        // グループボリュームのレート
		
		private GameObject     m_group_object;                  // グループゲームオブジェクト
		private aeSoundObject[] m_sounds;                       // チャンネルごとの音声クラスを格納する。

		/// <summary>
		/// Shared by every group, so handles never repeat across groups. The first one issued is 1,
		/// so -1 can serve as the failure value.
		/// </summary>
		private static long     m_handle_id;                    // 作成したハンドルIDを格納
		/// <summary>
		/// Created lazily in Generate. GetSoundDataSet calls it when file data exists, so Generate
		/// must run before any data is built.
		/// </summary>
		private static aeMTRandGenerator m_rand;                // ランダムクラス
		#endregion	// end of メンバ変数定義

		#region public メンバ関数定義
		// SEグループクラス
		public aeSoundGroupBase()
		{
		}

		// 破棄
		public override void Dispose()
		{
			base.Dispose();
			// The null check lets Dispose run even when Generate never did.
			if (m_sounds != null)
			{
				for (int i = 0; i < m_sounds.Length; ++i)
				{
					// Each channel's GameObject is deleted before the group object that parents
					// it.
					aeGameObject.Delete(m_sounds[i].GetGameObject());
					m_sounds[i] = null;
				}
				m_sounds = null;
			}
			if (m_group_object != null)
			{
				aeGameObject.Delete(m_group_object);
			}
		}

		#endregion	// end of public メンバ関数定義

		#region protected メンバ関数定義
		// サウンドデータの初期化
		protected stSoundData GetInitializeSoundData()
		{
			stSoundData data = new stSoundData();
			data.Initialize();
			return data;
		}

		// サウンドデータ作成
		protected stSoundData GetSoundDataSet( string name, float master_group_voulme_rate, float group_voulme_rate,  Vector3 position, Transform transform, stSoundData.CallBack call_back)
		{
			aeSoundFileData file_data = GetAudioFileData(name);
			stSoundData data = new stSoundData();
			data.Initialize();
			// When the name has no file data, the data is still built: the clip is null, volume 0,
			// pitch 1, and the other fields take their defaults.
			data.SetClip(file_data != null ? aeResource.Load<AudioClip>(file_data.GetCacheType(), file_data.GetPath()) : null);
			data.SetVolume(file_data != null ? file_data.GetVolume() : 0.0f);
			data.SetMasterGroupVolumeRate(master_group_voulme_rate);
			data.SetGroupVolumeRate(group_voulme_rate);
			data.SetPriority(file_data != null ? file_data.GetPriority() : 0);
			data.SetLoop(file_data != null ? file_data.IsLoop() : false);
			// A pitch is drawn between the file's minimum and maximum each time data is built, so
			// repeated plays of the same name can differ.
			data.SetPitch(file_data != null ? m_rand.Range(file_data.GetMinPitch(), file_data.GetMaxPitch()) : 1.0f);
			data.SetPan(file_data != null ? file_data.GetPan() : 0.0f);
			data.SetPauseTime(file_data != null ? file_data.GetPauseTime() : 0.0f);
			data.SetRePlayTime( file_data != null ? file_data.GetRePlayTime() : 0.0f); 
			data.SetPosition(position);
			data.SetTransform(transform);
			data.SetCallBack(call_back);
			return data;
		}

		// グループ作成
		public virtual void Create(GameObject master_object)
		{
		}

		// グループ作成
		protected void Generate(GameObject master_object, int channel, string group_name)
		{
			// Only the first call builds objects, so the channel count and group name are fixed by
			// that call.
			if (m_group_object == null)
			{
				m_group_object = aeGameObject.Create(group_name);
				aeGameObject.DontDeleteOnLoad(m_group_object);
				aeGameObject.AddChild(master_object, m_group_object);
				m_sounds = new aeSoundObject[channel];
				for (int i = 0; i < channel; ++i)
				{
					// Child names add the index to the group name; with two channels under
					// "__aeBGM" they are "__aeBGM0" and "__aeBGM1".
					GameObject new_object = aeGameObject.Create(group_name + i.ToString());
					m_sounds[i] = aeGameObject.AddComponent<aeSoundObject>(new_object);
					m_sounds[i].Create();
					aeGameObject.AddChild(m_group_object, new_object);
					aeGameObject.DontDeleteOnLoad(new_object);
				}
			}
			if (m_rand == null)
			{
				// The three timing values are cast to ulong, which drops their fractional parts.
				m_rand = new aeMTRandGenerator(new ulong[] { (ulong)aeTime.GetRealtimeSinceStartup(), (ulong)aeTime.GetDeltaTime(), (ulong)aeTime.GetFixedTime() });
			}
		}

		// aeで保持しているAudioFileDataを取得
		public aeSoundFileData GetAudioFileData(aeSoundFileName.eList name)
		{
			return GetAudioFileData(name.ToString());
		}
		// aeで保持しているAudioFileDataを取得
		private aeSoundFileData GetAudioFileData(string name)
		{
			return aeSoundFile.GetFileData(name);
		}
		// ハンドルIDの取得
		protected static long GetNextHandleID()
		{
			++m_handle_id;
			return m_handle_id;
		}
		// 空チャンネルの取得
		private int GetEmptyChannel()
		{
			// Returns the lowest-index idle channel, or -1 when every channel is playing. Loops
			// and fades use this, so they never take over a busy channel.
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				if (m_sounds[i].IsPlaying() == false)
				{
					return i;
				}
			}

			return -1;
		}

		// 一度のみのチャンネルの取得
		private int GetOnceChannel(stSoundData data)
		{
			int channel = -1;

			// ほぼ同時刻にクリップの重複再生を抑止
			// 30FPSで再生した際の1フレーム分の時間が抑止テスト秒
			float PREVENT_SAME_TIME = 1.0f / 30.0f;

			// 同フレームで同時刻に同じクリップが再生中なら再生しない
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				// 再生済み
				if (m_sounds[i].IsPlaying() &&
					m_sounds[i].GetAudio().clip == data.GetClip())
				{
					// 再生開始時刻が近接
					if (m_sounds[i].GetPlayTime() >= aeTime.GetTime() - PREVENT_SAME_TIME)
					{
						return -1;
					}
				}
			}

			int priority = data.GetPriority();
			// A large starting value makes any real play time count as older for the first
			// equal-priority candidate.
			float play_time = 1000000000.0f;

			// 再生中のものはプライオリティーを見ておく
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				// Looping channels are never replaced. If the new data has priority 1 and two
				// one-shot channels have 3 and 2, channel 0 is chosen and priority rises to 3, so
				// channel 1 no longer qualifies. Among equal priorities, the oldest play time
				// wins.
				if(m_sounds[i].GetAudio().loop == false &&  m_sounds[i].IsPlaying())
				{
					// プライオリティーの値が大きいものを置き換えの対象にする
					if (priority < m_sounds[i].GetPriority())
					{
						priority = m_sounds[i].GetPriority();
						channel = i;
						play_time = m_sounds[i].GetPlayTime();
					}
					else if (priority == m_sounds[i].GetPriority() &&
						play_time > m_sounds[i].GetPlayTime())
					{
						// 同じプライオリティーでより古いものがあれば
						// 置き換えの対象にする
						channel = i;
						play_time = m_sounds[i].GetPlayTime();
					}
				}

				// 空いていれば
				if (m_sounds[i].IsPlaying() == false) {
					return i;
				}
			}
			// Returns -1 when every channel is busy and none is a non-looping channel whose
			// priority value is at least the new data's.
			return channel;
		}

		// チャンネル取得
		private int GetChannel( long handle_id )
		{
			for ( int i=0; i<m_sounds.Length; ++i ) {
				if ( m_sounds[i].GetHandleID() == handle_id ) {
					return i;
				}
			}

			return -1;
		}

		#region シーケンス処理系
		// IsPlying
		public bool IsPlaying( long handle_id ) {
			int channel = GetChannel(handle_id);
			return (channel != -1) ? m_sounds[channel].IsPlaying() : false;
		}

		// 再生
		protected long Play(stSoundData data)
		{
			// Looping data only takes an idle channel, while one-shots may replace a playing one.
			int channel = (data.IsLoop() == true) ? GetEmptyChannel() : GetOnceChannel(data);
			if (channel != -1)
			{
				// A handle is used up only when a channel was found.
				return m_sounds[channel].Play(GetNextHandleID(), data);
			}
			return -1;

		}

		// リプレイ
		public bool RePlay( long handle_id ) {
			int channel = GetChannel(handle_id);
			if ( channel != -1) {
				m_sounds[channel].RePlay();
				return true;
			}
			return false;
		}

		// ポーズ
		public bool Pause(long handle_id) {
			int channel = GetChannel(handle_id);
			if (channel != -1) {
				m_sounds[channel].Pause();
				return true;
			}
			return false;
		}


		// 停止
		public void Stop()
		{
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				if (m_sounds[i].IsPlaying() == true)
				{
					m_sounds[i].Stop();
				}
			}
		}

		// 停止
		public bool Stop(long handle_id)
		{
			int channel = GetChannel(handle_id);
			if (channel != -1)
			{
				m_sounds[channel].Stop();
				return true;
			}
			return false;
		}

		// ヴォリュームを設定
		public void SetValume(float volume)
		{
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				if (m_sounds[i].IsPlaying() == true)
				{
					m_sounds[i].SetVolume(volume);
				}
			}
		}

		// ヴォリュームを設定
		public bool SetVolume(long handle_id, float volume)
		{
			int channel = GetChannel(handle_id);
			if (channel != -1)
			{
				m_sounds[channel].SetVolume(volume);
				return true;
			}
			return false;
		}

		// グループの音量をここから操作出来る
		public void SetGroupVolumeRate( float group_rate ) {
			// The stored rate goes into data built later, and it is also pushed to every channel,
			// idle or playing.
			m_group_volume_rate = group_rate;
			for (int i = 0; i < m_sounds.Length; ++i) {
				m_sounds[i].SetGroupVolumeRate(group_rate);
			}
		}

		// 現在のグループの音量 %
		public float GetGroupVolumeRate() {
			return m_group_volume_rate;
		}

		// マスター音量
		public void SetMasterVolumeRate( float master_rate ) {
			m_master_volume_rate = master_rate;
			for ( int i=0; i<m_sounds.Length; ++i ) {
				m_sounds[i].SetMasterGroupVolumeRate(master_rate);
			}
		}

		// マスターの音
		public float GetMasterVolumeRate() {
			return m_master_volume_rate;
		}

		// フェードイン
		protected long FadeIn(stSoundData data, float time)
		{
			int channel = GetEmptyChannel();
			if (channel != -1)
			{
				long handle_id = GetNextHandleID();
				m_sounds[channel].FadeIn(handle_id, data, time);
				return handle_id;
			}
			return -1;
		}

		// フェードアウト
		protected long FadeOut(stSoundData data, float time)
		{
			// Unlike FadeOut(handle_id, time), this starts new data on an idle channel under a
			// fresh handle.
			int channel = GetEmptyChannel();
			if (channel != -1)
			{
				long handle_id = GetNextHandleID();
				m_sounds[channel].FadeOut(handle_id, data, time);
				return handle_id;
			}
			return -1;
		}

		// フェードアウトだけ
		public bool FadeOut(long handle_id, float time)
		{
			int channel = GetChannel(handle_id);
			if(channel != -1)
			{
				m_sounds[channel].FadeOut(handle_id, time);
				return true;
			}
			return false;
		}

		// フェードイン→指定時間再生→フェードアウト
		protected long Fader(stSoundData data, float in_time, float out_time)
		{
			int channel = GetEmptyChannel();
			if (channel != -1)
			{
				long handle_id = GetNextHandleID();
				m_sounds[channel].Fader(handle_id, data, in_time, out_time);
				return handle_id;
			}
			return -1;
		}

		// 再生済なら途中で変更
		protected long ChangePlay ( long handle_id, stSoundData data, float time ) {
			int channel = GetChannel(handle_id);
			if ( channel != -1 ) {
				long new_handle_id = GetNextHandleID();
				// The channel gets both the old and the new handle, and callers must use the
				// returned one afterwards.
				m_sounds[channel].ChangePlay(handle_id, new_handle_id, data, time);
				return new_handle_id;
			} else {
				// Without a matching channel this becomes a normal Play, which may return -1.
				return this.Play(data);
			}
		}

		// デリゲートのセット
		public bool SetCallBackOfTerminate(long handle_id, stSoundData.CallBack call_back)
		{
			int channel = GetChannel(handle_id);
			if (channel != -1)
			{
				m_sounds[channel].SetCallBackOfTerminate(call_back);
				return true;
			}
			return false;
		}

		// 呼び出し
		public void Exection()
		{
			// Every channel is forwarded the call, which needs Generate to have run because
			// m_sounds is only allocated there.
			for (int i = 0; i < m_sounds.Length; ++i)
			{
				m_sounds[i].Exection();
			}
		}
		#endregion // sequence logic
		#endregion	// end of protected メンバ関数定義
	}
}
