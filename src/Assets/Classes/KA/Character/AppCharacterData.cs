/*
 * Holds the master data for one character type and answers lookups against it. SetType starts a
 * coroutine that requests the type's master asset and waits for the asset bundle manager to
 * finish. It then stores the base data and fills a dictionary of per-possession data keyed by
 * possession type, with the empty string as the default entry. IsDownloaded turns true only after
 * that dictionary is filled, so callers must poll it before using any getter. Possession getters
 * resolve their entry through GetPossessionData and then filter or flatten its lists, while the
 * model, status and head-look getters read the single base record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region "AppCharacterData"
/// -------------------------------------------------
/// キャラクターデータクラス
///
/// <summary>
/// キャラクターデータクラス
/// </summary>
/// -------------------------------------------------
public class AppCharacterData
{
	// デフォルトのキャラタイプ
	private const string DEFAULT_TYPE = "C0";

	#region "公開メソッド"

	/// <summary>
	/// 初期化
	/// </summary>
	public AppCharacterData()
	{
	}

	/// <summary>
	/// キャラクタータイプを設定する
	/// </summary>
	public void SetType(string type)
	{
		// A download starts only when the type changes. Calling again with the current type does
		// nothing and leaves the downloaded flag as it was, so a repeated call after a finished
		// load is answered at once through IsDownloaded.
		if (this.m_type != type)
		{
			// Clearing the flag before the coroutine starts keeps IsDownloaded false while the
			// previous type's base data and possession dictionary are still in place.
			this.m_is_downloaded = false;
			this.m_type = type;
			aeCoroutine.Execution(this.DownloadData());
		}
	}

	/// <summary>
	/// モーションリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	public AppEntityCharacterPossessionData.MotionData[] GetMotionList(string possession)
	{
		// Returns every motion of the possession in stored order, with no filtering by motion
		// type.
		return this.GetPossessionData(possession).MotionList.ToArray();
	}

	/// <summary>
	/// Returns the first motion whose name matches exactly, or null when none does. The reaction
	/// players pass this result on and test it for null.
	/// </summary>
	public AppEntityCharacterPossessionData.MotionData GetMotionList(string possession, string motion_name)
	{
		AppEntityCharacterPossessionData data = this.GetPossessionData(possession);
		for (int i = 0; i < data.MotionList.Count; i++)
		{
			if (data.MotionList[i].MotionName == motion_name) return data.MotionList[i];
		}
		return null;
	}

	/// <summary>
	/// モーションリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	/// <param name="motion_type">モーションタイプ</param>
	public AppEntityCharacterPossessionData.MotionData[] GetMotionList(string possession, AppCharacterModel.eMotionType motion_type)
	{
		// Collects every motion of the given type in list order. An empty array means the
		// possession defines none of that type.
		AppEntityCharacterPossessionData data = this.GetPossessionData(possession);
		List<AppEntityCharacterPossessionData.MotionData> result = new List<AppEntityCharacterPossessionData.MotionData>();

		for (int i = 0; i < data.MotionList.Count; i++)
		{
			if (data.MotionList[i].MotionType == motion_type)
			{
				result.Add(data.MotionList[i]);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// ヒット場所のリアクションリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	/// <param name="hit_place">ヒット場所</param>
	public string[] GetHitPlaceData(string possession, AppCharacterModel.eHitPlace hit_place)
	{
		AppEntityCharacterPossessionData data = this.GetPossessionData(possession);
		List<string> result = new List<string>();
		// Several entries can share one hit place, so all their motion names are returned and the
		// caller picks one at random. An empty array means no reaction is defined for that place.
		for (int i = 0; i < data.HitPlaceList.Count; i++)
		{
			if (data.HitPlaceList[i].HitPlace == hit_place)
			{
				result.Add(data.HitPlaceList[i].MotionName);
			}
		}
		return result.ToArray();
	}

	public AppEntityCharacterPossessionData.ConditionVoiceData[] GetWaveMotionData(string possession)
	{
		// Returns the raw wave entries so the caller can test each entry's HP range itself.
		return this.GetPossessionData(possession).WaveMotionList.ToArray();
	}

	/// <summary>
	/// ウェーブボイスリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	public string[] GetWaveVoiceList(string possession)
	{
		// Flattens the voice names of every wave entry into one list in entry order. For example,
		// entries with voices [a, b] and [c] give [a, b, c].
		AppEntityCharacterPossessionData.ConditionVoiceData[] wave = this.GetPossessionData(possession).WaveMotionList.ToArray();
		List<string> result = new List<string>();
		if (wave != null)
		{
			for (int i = 0; i < wave.Length; i++)
			{
				for (int j = 0; j < wave[i].VoiceNames.Count; j++)
				{
					result.Add(wave[i].VoiceNames[j]);
				}
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// 勝利時モーションのデータを取得する
	/// </summary>
	public AppEntityCharacterPossessionData.ConditionMotionData[] GetWinMotionData(string possession)
	{
		// Each win entry carries a motion name and an inclusive condition range that the caller
		// tests.
		return this.GetPossessionData(possession).WinMotionList.ToArray();
	}

	/// <summary>
	/// ゲームオーバーデータを取得する
	/// </summary>
	public AppEntityCharacterPossessionData.GameOverData GetGameOverData(string possession, AppCharacter.eGameOverType type, string motion_name)
	{
		List<AppEntityCharacterPossessionData.GameOverData> gameover_list = this.GetPossessionData(possession).GameOverDataList;
		for (int i = 0; i < gameover_list.Count; i++)
		{
			// Both the game-over type and the motion name must match. The first such entry wins,
			// and null means there is none.
			if (gameover_list[i].Type == type && gameover_list[i].MotionName == motion_name)
			{
				return gameover_list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// ゲームオーバーボイスリストを取得する
	/// </summary>
	/// <param name="possession"></param>
	public string[] GetGameOverVoiceList(string possession)
	{
		// Flattens the voice names of all game-over entries in list order; the result feeds the
		// voice download list.
		AppEntityCharacterPossessionData.GameOverData[] data = this.GetPossessionData(possession).GameOverDataList.ToArray();
		List<string> result = new List<string>();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				for (int j = 0; j < data[i].VoiceNames.Count; j++)
				{
					result.Add(data[i].VoiceNames[j]);
				}
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// ボイスリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	public string[] GetVoiceData(string possession)
	{
		// Flattens the voice names of every voice entry, regardless of motion, so that all of them
		// can be requested for download.
		AppEntityCharacterPossessionData.VoiceData[] data = this.GetPossessionData(possession).VoiceList.ToArray();
		List<string> result = new List<string>();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				for (int j = 0; j < data[i].VoiceNames.Count; j++)
				{
					result.Add(data[i].VoiceNames[j]);
				}
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// ボイスリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	/// <param name="motion_name">モーション名</param>
	public string[] GetVoiceData(string possession, string motion_name)
	{
		AppEntityCharacterPossessionData.VoiceData[] data = this.GetPossessionData(possession).VoiceList.ToArray();
		for (int i = 0; i < data.Length; i++)
		{
			// Voice entries are keyed by motion name. The first match returns its voices, and null
			// means the motion has no voice entry.
			if (data[i].MotionName == motion_name)
			{
				return data[i].VoiceNames.ToArray();
			}
		}

		return null;
	}

	/// <summary>
	/// ダメージボイスリストを取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	public string[] GetDamageVoiceList(string possession)
	{
		// Flattens the voice names of all damage entries in list order, like the wave and
		// game-over lists.
		AppEntityCharacterPossessionData.ConditionVoiceData[] gameover = this.GetPossessionData(possession).DamageDataList.ToArray();
		List<string> result = new List<string>();
		if (gameover != null)
		{
			for (int i = 0; i < gameover.Length; i++)
			{
				for (int j = 0; j < gameover[i].VoiceNames.Count; j++)
				{
					result.Add(gameover[i].VoiceNames[j]);
				}
			}
		}
		return result.ToArray();
	}

	public AppEntityCharacterPossessionData.ConditionVoiceData GetDamageData(string possession, int damage)
	{
		AppEntityCharacterPossessionData.ConditionVoiceData[] gameover = this.GetPossessionData(possession).DamageDataList.ToArray();
		if (gameover != null)
		{
			for (int i = 0; i < gameover.Length; i++)
			{
				// Ranges are inclusive at both ends and are checked in list order, so the earlier
				// entry wins when ranges overlap. For example, with entries 0–9 and 10–50, damage
				// 10 picks the second entry and damage 60 returns null.
				if (damage >= gameover[i].MotionData.ConditionMin && damage <= gameover[i].MotionData.ConditionMax)
				{
					return gameover[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// リップシンク速度を取得する
	/// </summary>
	/// <param name="possession">憑依タイプ</param>
	/// <param name="voice_name">ボイス名</param>
	public float GetLipSyncSpeed(string possession, string voice_name)
	{
		AppEntityCharacterPossessionData.LipSyncData[] data = this.GetPossessionData(possession).LipSyncList.ToArray();
		for (int i = 0; i < data.Length; i++)
		{
			// The first match wins, and 0.1 is returned when the voice has no lip-sync entry.
			if (data[i].VoiceName == voice_name) return data[i].LipSyncSpeed;
		}
		return 0.1f;
	}

	/// <summary>
	/// ステータスデータを取得する
	/// </summary>
	public AppEntityCharacterBaseData.StatusData GetStatusData()
	{
		// Reads the status record from the base data, which is null until a download has finished.
		return this.GetData().Status;
	}

	/// <summary>
	/// 憑依リストを取得する
	/// </summary>
	public AppEntityCharacterBaseData.PossessionData[] GetPossessionList()
	{
		return this.GetData().PossessionList.ToArray();
	}

	/// <summary>
	/// ボディのリストを取得する
	/// </summary>
	/// <returns></returns>
	public string[] GetBodyNames()
	{
		return this.GetModelNames(AppEntityCharacterBaseData.eModelType.Body);
	}

	/// <summary>
	/// 髪のリストを取得する
	/// </summary>
	/// <returns></returns>
	public string[] GetHairNames()
	{
		return this.GetModelNames(AppEntityCharacterBaseData.eModelType.Hair);
	}

	/// <summary>
	/// Filters the base model list by model type and keeps its order. Body and hair names come from
	/// the same list.
	/// </summary>
	private string[] GetModelNames(AppEntityCharacterBaseData.eModelType type)
	{
		List<string> result = new List<string>();
		AppEntityCharacterBaseData.ModelData[] array = this.GetData().ModelList.ToArray();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].ModelType == type)
			{
				result.Add(array[i].ModelName);
			}
		}
		return result.ToArray();
	}
	#endregion

	#region "基本メソッド"

	/// <summary>
	/// ヘッドルックデータを設定する
	/// </summary>
	public AppHeadLookController SetHeadLookData(GameObject root_object)
	{
		// データを取得します
		AppEntityCharacterBaseData.HeadLookData data = this.GetData().HeadLook;

		// 適用します
		AppHeadLookController head_look_controller = root_object.AddComponent<AppHeadLookController>();

		// ジョイントの初期化
		head_look_controller.headJoint	= aeGameObject.GetObjectWithName(root_object, data.HeadJoint).transform;

		// 曲げ設定
		head_look_controller.bendingData	= new AppHeadLookController.BendingData[data.BendingData.Count];
		// Each bending entry names a first and a last transform, which are resolved by object name
		// under root_object. The controller's array was sized to the data count beforehand, so the
		// indices line up.
		for (int i = 0; i < data.BendingData.Count; i++)
		{
			AppEntityCharacterBaseData.BendingData bending	= data.BendingData[i];
			head_look_controller.bendingData[i] = new AppHeadLookController.BendingData();

			head_look_controller.bendingData[i].firstTransform	= aeGameObject.GetObjectWithName(root_object, bending.FirstTransform).transform;
			head_look_controller.bendingData[i].lastTransform	= aeGameObject.GetObjectWithName(root_object, bending.LastTransform).transform;
			head_look_controller.bendingData[i].maxAngleDifference	= bending.MaxAngleDifference;
			head_look_controller.bendingData[i].maxBendingAngle = bending.MaxBendingAngle;
		}

		// 制御から外すボーンリストのセットアップ
		head_look_controller.freezeJoints	= new Transform[data.FreezeJoints.Count];
		// Freeze joints are resolved the same way, by name, into a Transform array sized to the
		// data.
		for (int i = 0; i < data.FreezeJoints.Count; i++)
		{
			string name = data.FreezeJoints[i];
			head_look_controller.freezeJoints[i] = aeGameObject.GetObjectWithName(root_object, name).transform;
		}

		return head_look_controller;
	}

	/// -------------------------------------------------
	///  スイングコライダーのセットアップ
	///
	///  <summary>
	/// スイングコライダーのセットアップ
	///  </summary>
	///  
	///  <param name="root_object" type="GameObject">
	///  BoneをまとめたGameObject
	///  </param>
	/// -------------------------------------------------
	public void SetSwingCollider(GameObject root_object)
	{
		// データを取得します
		GameObject[] scene_object_array = aeGameObject.GetAllObjects(root_object).ToArray();
		// Records target names that already received a collider, so each name gets at most one
		// AppSwingCollider. It goes on the first object in scene_object_array with that name and
		// uses the first data entry naming it.
		List<string> list = new List<string>();
		AppEntityCharacterBaseData.SwingColliderData[] data = this.GetData().SwingCollider.ToArray();

		// 設定をオブジェクトに反映します
		for (int i = 0; i < scene_object_array.Length; i++)
		{
			GameObject obj = scene_object_array[i];

			foreach (AppEntityCharacterBaseData.SwingColliderData swing_data in data)
			{
				if (!list.Contains(swing_data.TargetObject) && obj.name == swing_data.TargetObject)
				{
					list.Add(swing_data.TargetObject);

					// The new component copies the point and size from the matching data entry.
					AppSwingCollider swing = obj.AddComponent<AppSwingCollider>();
					swing.m_point	= swing_data.Point;
					swing.m_size	= swing_data.Size;
				}
			}
		}
	}
	#endregion

	#region "内部メソッド"

	/// -------------------------------------------------
	///  データの取得
	///
	///  <summary>
	///  データの取得
	///  </summary>
	///  
	///  <returns type="AppEntityCharacterBaseData">
	///  キャラクターベースデータ
	///  </returns>
	/// -------------------------------------------------
	private AppEntityCharacterBaseData GetData()
	{
		// Returns null until a download has finished, and again after Release.
		return this.m_base_data;
	}

	private AppEntityCharacterPossessionData GetPossessionData(string possession)
	{
		// An unknown possession logs a warning and falls back to the default entry stored under
		// the empty string, so the caller gets the default motions and voices.
		if (!this.m_possession_data.ContainsKey(possession))
		{
			aeDebug.Warning("憑依タイプ[" + possession + "]が見つかりません。");
			return this.m_possession_data[string.Empty];
		}
		return this.m_possession_data[possession];
	}
	#endregion

	#region "ダウンロードメソッド"

	/// -------------------------------------------------
	///  データのダウンロード
	///
	///  <summary>
	///  データのダウンロード
	///  </summary>
	/// -------------------------------------------------
	IEnumerator DownloadData()
	{
		// The master data request is queued first. The loop then yields one frame at a time until
		// the asset bundle manager reports all loads complete, because the base and possession
		// data can only be read after that.
		AppCharacterMasterAsset.DownloadAndCacheMasterData(m_type);
		while (!AppAssetBundleManager.IsLoadComplete())
		{
			yield return null;
		}

		this.m_base_data = AppCharacterMasterAsset.GetBaseData(this.m_type) as AppEntityCharacterBaseData;

		// Clearing the dictionary before refilling it drops the entries left by the previous type.
		this.m_possession_data.Clear();
		{
			// The default entry goes in first, under the empty key, because GetPossessionData
			// falls back to it.
			this.m_possession_data.Add(string.Empty, AppCharacterMasterAsset.GetPossessionData(this.m_type, string.Empty) as AppEntityCharacterPossessionData);
			
			for (int i = 0; i < this.m_base_data.PossessionList.Count; i++)
			{
				AppEntityCharacterBaseData.PossessionData base_data = this.m_base_data.PossessionList[i];
				// Skipping keys that are already present stops Dictionary.Add from throwing when a
				// possession type repeats in the list or equals the empty default key.
				if (this.m_possession_data.ContainsKey(base_data.PossessionType)) continue;

				this.m_possession_data.Add(base_data.PossessionType, AppCharacterMasterAsset.GetPossessionData(this.m_type, base_data.PossessionType) as AppEntityCharacterPossessionData);
			}
		}

		// The flag is set last, so a caller polling IsDownloaded never sees a half-built
		// dictionary.
		this.m_is_downloaded = true;
	}
	#endregion

	#region "アクセサ"

	/// <summary>
	/// ダウンロード済みかどうかを取得する
	/// </summary>
	public bool IsDownloaded()
	{
		return this.m_is_downloaded;
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public void Release()
	{
		// Setting the type back to empty means any later SetType with a non-empty type starts a
		// fresh download, including the type that was just released.
		this.m_base_data = null;
		this.m_possession_data.Clear();
		this.m_type = string.Empty;
		this.m_is_downloaded = false;
	}
	#endregion

	#region "メンバ変数"

	/// <summary>
	/// キャラクターベースデータ
	/// </summary>
	private AppEntityCharacterBaseData	m_base_data;

	/// <summary>
	/// キャラクター憑依データ
	/// </summary>
	private Dictionary<string, AppEntityCharacterPossessionData>	m_possession_data		= new Dictionary<string, AppEntityCharacterPossessionData>();

	/// <summary>
	/// ダウンロード済みかどうか
	/// </summary>
	private bool	m_is_downloaded;

	/// <summary>
	/// 現在のキャラクタータイプ
	/// </summary>
	private string m_type = string.Empty;
	#endregion
}
#endregion // AppCharacterData
