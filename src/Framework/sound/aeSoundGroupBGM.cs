/*
 * Plays background music on a two-channel group named "__aeBGM". Each enum overload turns the name
 * into its string and calls the string overload. The string overload builds sound data with the
 * group's current master and group rates, a zero position, and no transform or callback, then
 * hands it to the base class. Play, FadeIn and the name-only ChangePlay store the handle they get
 * back, so later name-only ChangePlay calls act on whichever of these started last.
 */
using UnityEngine;

namespace aeSound
{
	// BGMグループクラス
	public class aeSoundGroupBGM : aeSoundGroupBase
	{
		private const int    CHANNEL_MAX       = 2;
		private const string GROUP_OBJECT_NAME = "__aeBGM";
		private const float  MASTER_VOLUME_RATE = 1.0f;

		/// <summary>
		/// Only element 0 is read or written in this class. It holds the handle from the last Play,
		/// FadeIn or name-only ChangePlay, which is -1 if that call found no channel.
		/// </summary>
		long[]               m_handle = new long[CHANNEL_MAX];        // チャンネル分のハンドルIDを持っている

		#region public メンバ関数定義
		// BGMグループ作成
		public override void Create(GameObject master_object)
		{
			// Must run before any play or fade call, because the base class allocates the two
			// channel objects only in Generate.
			Generate(master_object, CHANNEL_MAX, GROUP_OBJECT_NAME);
		}

		// 破棄
		public override void Dispose()
		{
			base.Dispose();
		}
		// 再生
		public long Play(aeSoundFileName.eList name)
		{
			return Play(name.ToString());
		}

		// 再生
		public long Play(string name)
		{
			return m_handle[0] = base.Play(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, null, null));
		}
		// フェードイン
		public long FadeIn(aeSoundFileName.eList name, float time)
		{
			return FadeIn(name.ToString(), time);
		}

		// フェードイン
		public long FadeIn(string name, float time)
		{
			return m_handle[0] = base.FadeIn(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, null, null), time);
		}

		// フェードアウト
		public long FadeOut(aeSoundFileName.eList name, float time)
		{
			return FadeOut(name.ToString(), time);
		}

		// フェードアウト
		public long FadeOut(string name, float time)
		{
			// Starts a new sound on an idle channel, and its handle is not stored in m_handle.
			return base.FadeOut(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, null, null), time);
		}
		// 再生済なら
		public long ChangePlay ( long handle_id, aeSoundFileName.eList name, float time ) {
			return ChangePlay(handle_id, name.ToString(), time);
		}

		// 再生済なら
		public long ChangePlay (long handle_id, string name, float time ) {
			// If handle_id matches no channel, the base falls back to a plain Play and returns a
			// fresh handle.
			return base.ChangePlay(handle_id, GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, null, null), time);
		} 
		// 再生済なら
		public long ChangePlay(string name, float time ) {
			// Chains from the stored handle, so switching tracks repeatedly needs no handle from
			// the caller.
			return m_handle[0] = base.ChangePlay(m_handle[0], GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, null, null), time);
		} 
		#endregion	// end of public メンバ関数定義
	}
}
