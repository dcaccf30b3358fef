/*
 * Holds the fixed table of sprite animation settings and the lookup that the controller's Create
 * uses. Each aeAnimationSpriteData row is a set of values assigned once by its constructor and
 * read through getters. GetFileData scans the static table for a row whose file name equals the
 * requested string and returns that row itself, or null after logging a warning. All eight rows in
 * the table have priority 0 and pause level 0.
 */
using UnityEngine;

namespace aeAnimationSprite
{
	/// <summary>
	/// Has no setters, and because GetFileData returns the table entry itself, every caller asking
	/// for the same name gets the same instance.
	/// </summary>
	public class aeAnimationSpriteData
	{
		// ファイルデータ
		private aeResource.eTag m_type;
		/// <summary>
		/// Lookup key; each table row sets it from an eList member name via ToString, so it matches
		/// the strings passed to GetFileData.
		/// </summary>
		private string m_file_name;
		private string m_path;
		/// <summary>
		/// The controller reads this value when the pool is full, and a request replaces an
		/// existing effect only if its priority is strictly higher.
		/// </summary>
		private int m_priority;
		private int m_pause_level;
		private aeSpeedRate.eType m_speed_rate;
		private float m_play_speed;
		private Vector3 m_position;
		private Vector3 m_angle;
		private Vector3 m_scale;
		private float m_life;
		private string m_camera_name;
		private bool m_auto_delete;

		// コンストラクタ
		public aeAnimationSpriteData(
			aeResource.eTag type, 
			string file_name, 
			string path, 
			int priority, 
			int pause_level, 
			aeSpeedRate.eType speed_rate,
			float play_speed, 
			Vector3 position, 
			Vector3 angle, 
			Vector3 scale, 
			float life,
			string camera_name,
			bool auto_delete
		)
		{
			// Values are stored as given, with no checks; the Vector3 arguments are structs and
			// are copied by value.
			m_type = type;
			m_file_name = file_name;
			m_path = path;
			m_priority = priority;
			m_pause_level = pause_level;
			m_speed_rate = speed_rate;
			m_play_speed = play_speed;
			m_position = position;
			m_angle = angle;
			m_scale = scale;
			m_life = life;
			m_camera_name = camera_name;
			m_auto_delete = auto_delete;
		}

		// キャッシュタイプを取得
		public aeResource.eTag GetCacheType()
		{
			return m_type;
		}

		// ファイルネームを取得
		public string GetFileName()
		{
			return m_file_name;
		}

		// パスを取得
		public string GetPath()
		{
			return m_path;
		}

		// 優先度を取得
		public int GetPriority()
		{
			return m_priority;
		}

		// ポーズレベルを取得
		public int GetPauseLevel()
		{
			return m_pause_level;
		}

		// 速度変調商を取得
		public aeSpeedRate.eType GetSpeedRate()
		{
			return m_speed_rate;
		}

		// 再生速度を取得する
		public float GetPlaySpeed()
		{
			return m_play_speed;
		}

		// 初期位置を取得
		public Vector3 GetPosition()
		{
			return m_position;
		}

		// 初期回転を取得
		public Vector3 GetAngle()
		{
			return m_angle;
		}

		// 初期スケールを取得
		public Vector3 GetScale()
		{
			return m_scale;
		}

		// 寿命を取得
		public float GetLife()
		{
			return m_life;
		}

		// カメラ名を取得
		public string GetCameraName()
		{
			return m_camera_name;
		}

		public bool IsAutoDelete()
		{
			return m_auto_delete;
		}
	}

	// ファイル情報
	public class aeAnimationSpriteFile
	{
		/// <summary>
		/// Only the static members are used, and the instance constructor does nothing.
		/// </summary>
		public aeAnimationSpriteFile()
		{

		}

		// データファイル
		private static aeAnimationSpriteData[] m_files = {
			//							タイプ						ファイル名						|						path								|優先度	|ポーズレベル|速度に依存|再生速度	|pos(x, y, z)	|angle(x, y, z)	|scale(x, y, z)	|life	|default camera name|Auto Delete
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.StartProduction.ToString(),		"2D/UI/Prefab/UIP_game_START",				0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.Critical.ToString(),			"2D/UI/Prefab/UIP_game_critical",			0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(0.5f, 0.5f, 1),	0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.EnemyDamage.ToString(),		"2D/UI/Prefab/UIP_game_EnemyDamage",		0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.PlayerDamage.ToString(),		"2D/UI/Prefab/UIP_game_damage",				0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.WaveClear.ToString(),			"2D/UI/Prefab/UIP_WAVECLEAR",				0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.LastWaveClear.ToString(),		"2D/UI/Prefab/UIP_LASTWAVECLEAR",			0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.ChicaChica.ToString(),		"2D/ScreenEffect/Prefab/ADV_ScreenEffect_0",	0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		0,	"Locator_Camera",	true),
			new aeAnimationSpriteData(aeResource.eTag.AnimSprite,	aeAnimationSpriteFileName.eList.SKillPoisonScreen.ToString(),	"2D/Effect/Prefab/EF_Skill_PoisnScreen",	0,	0,	aeSpeedRate.eType.Anything,	1,	new Vector3(0, 0, 0),	new Vector3(0, 0, 0),	new Vector3(1, 1, 1),		1,	"Locator_Camera",	true),
		};

		// 検索
		// keyのfile_nameが一致するIDを検索してデータを送る
		public static aeAnimationSpriteData GetFileData(string file_name)
		{
			// Linear search by string equality in which the first matching row wins, so row order
			// matters only for duplicate names.
			for(int i = 0; i < m_files.Length; i++) {
				if(m_files[i].GetFileName() == file_name) {
					return m_files[i];
				}
			}

			//  アニメーションなし
			aeDebug.Warning(string.Format("Not found file：{0}", file_name));
			// An unmatched name, null included, ends here, and the controller's Create turns this
			// null into an ERROR handle.
			return null;
		}
	}
}
