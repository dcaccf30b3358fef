namespace aeSound
{
	/// <summary>
	/// Holds one row of the aeSoundFile table. Fields are set only by the constructor and read
	/// through getters. Values are stored exactly as given. Nothing here checks that min pitch does
	/// not exceed max pitch, or that volume, pan or the times fall in any range.
	/// </summary>
	public class aeSoundFileData
	{
		/// <summary>
		/// リソースのタイプ
		/// </summary>
		private aeResource.eTag m_type;
		/// <summary>
		/// サウンドファイルの名前
		/// </summary>
		private string m_file_name;
		/// <summary>
		/// Resourceフォルダ内のパス
		/// </summary>
		private string m_path;
		/// <summary>
		/// 優先度
		/// </summary>
		private int m_priority;
		/// <summary>
		/// 音量
		/// </summary>
		private float m_volume;
		/// <summary>
		/// ループ再生設定
		/// </summary>
		private bool m_loop;
		/// <summary>
		/// 再生速度最小値
		/// </summary>
		private float m_min_pitch;
		/// <summary>
		/// 再生速度最大値
		/// </summary>
		private float m_max_pitch;
		/// <summary>
		/// 音の定位
		/// </summary>
		private float m_pan;
		/// <summary>
		/// 停止までの時間
		/// </summary>
		private float m_pause_time;
		/// <summary>
		/// 再生間隔
		/// </summary>
		private float m_replay_time;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public aeSoundFileData(aeResource.eTag type, string file_name, string path, 
			int priority, float volume, bool loop, 
			float min_pitch, float max_pitch, float pan,
			float pause_time, float replay_time)
		{
			// Table rows pass these arguments by position. Swapping two adjacent floats, such as
			// pause time and replay time, still compiles, so keep the row order matching this
			// parameter list.
			m_type = type;
			m_file_name = file_name;
			m_path = path;
			m_priority = priority;
			m_volume = volume;
			m_loop = loop;
			m_min_pitch = min_pitch;
			m_max_pitch = max_pitch;
			m_pan = pan;
			m_pause_time = pause_time;
			m_replay_time = replay_time;
		}

		/// <summary>
		/// Getter：リソースタイプ
		/// </summary>
		public aeResource.eTag GetCacheType()
		{
			return m_type;
		}
		/// <summary>
		/// Getter：ファイル名
		/// </summary>
		public string GetFileName()
		{
			return m_file_name;
		}
		/// <summary>
		/// Getter：ファイルパス
		/// </summary>
		public string GetPath()
		{
			return m_path;
		}
		/// <summary>
		/// Getter：優先度
		/// </summary>
		public int GetPriority()
		{
			return m_priority;
		}
		/// <summary>
		/// Getter：音量
		/// </summary>
		public float GetVolume()
		{
			return m_volume;
		}
		/// <summary>
		/// Getter：ループ再生設定
		/// </summary>
		public bool IsLoop()
		{
			return m_loop;
		}
		/// <summary>
		/// Getter：再生速度最小値
		/// </summary>
		public float GetMinPitch()
		{
			return m_min_pitch;
		}
		/// <summary>
		/// Getter：再生速度最大値
		/// </summary>
		public float GetMaxPitch()
		{
			return m_max_pitch;
		}
		/// <summary>
		/// Getter：音の定位
		/// </summary>
		public float GetPan()
		{
			return m_pan;
		}
		/// <summary>
		/// Getter：停止までの時間
		/// </summary>
		public float GetPauseTime()
		{
			return m_pause_time;
		}
		/// <summary>
		/// Getter：再生間隔
		/// </summary>
		public float GetRePlayTime()
		{
			return m_replay_time;
		}
	}
}
