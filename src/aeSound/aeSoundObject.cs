/*
 * Plays one sound, described by stSoundData, through a Unity AudioSource that Create adds to this
 * object's game object, and tracks a handle ID, a state and the time playback began. Whenever the
 * volume or either rate changes, the source volume is worked out again from all three. Fades,
 * pause, resume and the fade-in, hold, fade-out Fader mode run as coroutines that set the volume
 * each frame. A fade-out ends in Stop unless a pause is in effect. Exection is meant to run every
 * frame: it ends the object once the source stops, follows a target transform and starts the
 * Fader's closing fade.
 */
using System.Collections;
using UnityEngine;
using aeUnityEngine;

namespace aeSound
{
	// SE音クラス
	public class aeSoundObject : aeMonoBehaviourBase
	{
		// フェード
		private enum eFade
		{
			In  = 0,
			Out = 1
		}

		private enum eState{
			None = 0,
			Play,
			Pause,
			Stop,
			Fader
		}

		private struct stFader{
			public float in_time;
			public float out_time;
		}

		private long           m_handle_id;       // ハンドルID
		private Transform      m_target_tf;       // ターゲットのTransform(nullだったら通常音)
		private AudioSource    m_audio_source;    // オーディオソース
		private float          m_play_time;       // 再生した時間
		private stSoundData    m_data;            // 音データ
		/// <summary>
		/// None until the first Play and Stop after Terminate; FadeExecution starts playback only
		/// in those two states.
		/// </summary>
		private eState m_state;
		/// <summary>
		/// Holds the times exactly as passed to Fader, before any clamping. Exection sets out_time
		/// to zero once the closing fade starts, so that fade starts only once.
		/// </summary>
		private stFader		   m_fader;

		// コンストラクタ
		public aeSoundObject(){
		}
		// 作成
		public void Create()
		{
			m_audio_source = aeGameObject.AddComponent<AudioSource>(GetGameObject());
			m_play_time    = 0.0f;
			m_state = eState.None;
		}
		// ---------- ボリューム系 ----------
		// ヴォリュームを取得
		public float GetVolume()
		{
			return m_data.GetVolume();
		}
		// 再生中のボリュームを取得
		private float GetPlayVolume()
		{
			// Volume times master rate times group rate, over 100: volume 1.0 with both rates at
			// 10 gives 1.0.
			return m_data.GetVolume() * 1.0f * m_data.GetMasterGroupVolumeRate() * m_data.GetGroupVolumeRate() / 100.0f;
		}
		// 再生中ボリュームの設定
		private void SetPlayVolume()
		{
			SetPlayVolume(GetPlayVolume());
		}
		// 再生中ボリュームの設定
		private void SetPlayVolume(float volume)
		{
			m_audio_source.volume = volume;
		}
		// ヴォリュームをセット
		public void SetVolume(float volume)
		{
			m_data.SetVolume(volume);
			// A running fade writes its own lerped value on the next frame, from start and end
			// values taken when the fade began.
			SetPlayVolume();
		}

		// グループのボリュームレートをセット
		public void SetGroupVolumeRate( float rate ) {
			m_data.SetGroupVolumeRate(rate);
			SetPlayVolume();
		}

		// マスター・グループのボリュームレートをセット
		public void SetMasterGroupVolumeRate( float rate ) {
			m_data.SetMasterGroupVolumeRate(rate);
			SetPlayVolume();
		}

		// ハンドルIDをセット
		private void SetHandleID(long handle_id)
		{
			m_handle_id = handle_id;
		}

		// ハンドルIDを取得
		public long GetHandleID()
		{
			return m_handle_id;
		}

		// サウンドデータをセット
		private void SetSoundData(stSoundData data)
		{
			m_data = data;
		}

		// 終了の時のコールバックをセット
		public void SetCallBackOfTerminate(stSoundData.CallBack call_back)
		{
			m_data.SetCallBack(call_back);
		}

		// AudioSourceを取得
		public AudioSource GetAudio()
		{
			return m_audio_source;
		}
		// 再生した時間を取得
		public float GetPlayTime()
		{
			return m_play_time;
		}

		// 再生
		public long Play(long handle_id, stSoundData data)
		{
			SetHandleID(handle_id);
			SetSoundData(data);

			m_audio_source.clip  = data.GetClip();
			m_audio_source.loop  = data.IsLoop();
			m_audio_source.pitch = data.GetPitch();
			m_audio_source.pan   = data.GetPan();
			
			SetPlayVolume();

			// Stores the clock time when playback started, not a duration.
			m_play_time = aeTime.GetTime();

			m_target_tf = data.GetTransform();
			// With no target, the sound stays at the data's fixed position; with one, Exection
			// keeps moving it to the target.
			if (m_target_tf == null){
				SetWorldPosition(data.GetPosition());
			} else {
				SetWorldPosition(m_target_tf.position);
			}
			m_audio_source.Play();
			m_state = eState.Play;
			return handle_id;
		}

		// リプレイ
		public void RePlay () {
			m_state = eState.Play;
			// The state is set before the fade so that FadeExecution does not restart the clip;
			// the volume rises from zero.
			StartCoroutine(FadeExecution(GetHandleID(), eFade.In, m_data, m_data.GetRePlayTime()));
		}

		// ポーズ
		public void Pause() {
			m_state = eState.Pause;
			// The source is not paused: the volume fades to zero, and the Pause state stops
			// FadeExecution from calling Stop, so the clip runs on silently.
			StartCoroutine(FadeExecution(GetHandleID(), eFade.Out, m_data, m_data.GetPauseTime()));
		}

		// ストップ
		public void Stop()
		{
			m_audio_source.Stop();
			Terminate();
		}
		// 再生中かどうか
		public bool IsPlaying()
		{
			return m_audio_source.isPlaying;
		}
		// ピッチを取得
		public float GetPitch()
		{
			return m_audio_source.pitch;
		}
		// パンを取得
		public float GetPan()
		{
			return m_audio_source.pan;
		}
		// ループ中かどうかを取得
		public bool IsLoop()
		{
			return m_audio_source.loop;
		}

		// オーディオクリップを取得
		private AudioClip GetAudioClip()
		{
			return m_audio_source.clip;
		}
		// 音の長さを取得する
		public float GetAudioLength()
		{
			return m_data.GetClip().length;
		}
		// プライオリティー取得
		public int GetPriority () {
			return m_data.GetPriority();
		}

		// フェードイン
		public void FadeIn(long handle_id, stSoundData data, float time)
		{
			SetHandleID(handle_id);
			SetSoundData(data);
			StartCoroutine(FadeExecution(handle_id, eFade.In, data, time));
		}

		// フェードアウト
		public void FadeOut(long handle_id, stSoundData data, float time)
		{
			SetHandleID(handle_id);
			SetSoundData(data);
			StartCoroutine(FadeExecution(handle_id, eFade.Out, data, time));
		}
		// フェードアウト 存在しているものにかける
		public void FadeOut( long handle_id, float time ) {
			StartCoroutine(FadeExecution(handle_id, eFade.Out, m_data, time));
		}

		// フェードイン→指定時間再生→フェードアウト
		public void Fader(long handle_id, stSoundData data, float in_time, float out_time)
		{
			SetSoundData(data);
			m_fader.in_time = in_time;
			m_fader.out_time = out_time;
			float audio_len = GetAudioLength();
			// For a 3 s clip with in 2 and out 2, in becomes 1; with out 5, out becomes 3 and in
			// 0, which takes the fade-out-only branch.
			if (out_time > audio_len) out_time = audio_len;	
			if((in_time + out_time) > audio_len)
			{
				in_time = audio_len - out_time;
			}
			if (in_time <= 0.0f)
			{
				SetHandleID(handle_id);
				StartCoroutine(FadeExecution(handle_id, eFade.Out, m_data, out_time));
			}else{
				Play(handle_id, data);
				// Set after Play, which sets Play, so that Exection can see Fader mode.
				m_state = eState.Fader;
				StartCoroutine(FadeExecution(handle_id, eFade.In, m_data, in_time));
			}
		}

		// フェード実行
		private IEnumerator FadeExecution(long handle_id, eFade type, stSoundData data, float time)
		{
			SetPlayVolume();
			float start = (type == eFade.In) ? 0.0f : GetPlayVolume();
			float end   = (type == eFade.In) ? GetPlayVolume() : 0.0f;
			float count = (time > 0.0f) ? 0.0f : 1.0f;
			// Dividing by pitch matches the clip's speed: a time of 2 at pitch 1 adds 0.5 per
			// second, and at pitch 2 it adds 1. A zero time starts count at 1, so one frame jumps
			// straight to the end volume.
			float step  = (time > 0.0f) ? (1.0f / time / data.GetPitch()) : 1.0f;

			if(m_state == eState.None || m_state == eState.Stop){
				Play(handle_id, data);
			}

			while(count <= 1.0f)
			{
				// Quits if the source has stopped, whether the clip ended or Stop was called.
				if (IsPlaying() == false) {
					break;
				}
				count += step * aeTime.GetDeltaTime();
				SetPlayVolume(Mathf.Lerp(start, end, count));
				yield return null;
			}
			// ポーズが呼ばれてない
			if (type == eFade.Out && m_state != eState.Pause) {
				Stop();
			}
		}

		// 途中で変更
		public void ChangePlay ( long old_handle_id, long new_handle_id, stSoundData data, float time )
		{
			StartCoroutine(ChangePlayExecution(old_handle_id, new_handle_id, data, time));
		}

		// 途中で変更再生
		private IEnumerator ChangePlayExecution ( long old_handle_id, long new_handle_id, stSoundData data, float time ) {

			if (IsPlaying()) {	
				// Waiting here means the old sound's Stop, and its callback, run before the new
				// clip plays.
				yield return StartCoroutine(FadeExecution(old_handle_id, eFade.Out, m_data, time));
			}
			Play(new_handle_id, data);
		}

		// 実行
		public void Exection()
		{
			if (IsPlaying() == false)
			{
				// Runs on every frame while the source is silent; Terminate clears the callback,
				// so it is invoked only once.
				Terminate();
				return;
			}else{
				if (m_data.GetTransform() != null){
					SetWorldPosition(m_data.GetTransform().position);
				}
				if(m_state == eState.Fader){
					// For a 10 s clip with an out time of 2, this fires once the source reaches 8
					// s.
					if(m_fader.out_time > 0.0f && GetAudioLength() - m_audio_source.time <= m_fader.out_time)
					{
						StartCoroutine(FadeExecution(GetHandleID(), eFade.Out, m_data, m_fader.out_time));
						m_fader.out_time = 0.0f;
					}
				}
			}
		}

		// 終了させる
		private void Terminate()
		{
			if (m_data.GetCallBack() != null)
			{
				m_data.GetCallBack().Invoke();
				m_data.SetCallBack(null);
			}
			m_state = eState.Stop;
		}
	}
}
