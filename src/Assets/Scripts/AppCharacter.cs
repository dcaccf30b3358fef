/*
 * Drives one character on top of AppCharacterModel. It loads the character's data, downloads the
 * animations and voices that data names, builds the model, and plays hit, damage, wave, win, start
 * and game-over motions chosen from that data. CreateCharacter runs a coroutine that finishes
 * DownloadData before building the model; the model's completion callback then fills HP, applies
 * possession and time zone, and calls the caller's action. Reactions are played through
 * PlayCharacterReactionFromData, whose completion callback clears the block flags that the hit and
 * damage handlers set. The current possession type selects the data set for each lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region "AppCharacter"
/// -------------------------------------------------
/// キャラクタークラス
///
/// <summary>
/// キャラクタークラス
/// </summary>
/// -------------------------------------------------
public class AppCharacter : AppCharacterModel
{
	#region "コンストラクタ"

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppCharacter() : base()
	{
	}
	#endregion

	#region "公開メソッド"

	/// -------------------------------------------------
	///  キャラクターの作成
	///
	///  <summary>
	///  キャラクターの作成
	///  </summary>
	///  
	///  <param name="body_name" type="string">
	/// ボディ名
	///  </param>
	///  <param name="hair_name" type="string">
	/// ヘア名
	///  </param>
	///  <param name="end_action" type="AppAnimationModel.CompleteAnimationModel">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	public void CreateCharacter(string body_name, string hair_name, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// Creates the character with no possession and daytime. Attachments are registered because
		// the chained overload passes true.
		this.CreateCharacter(body_name, hair_name, string.Empty, eTimeZone.DayTime, end_action);
	}

	/// -------------------------------------------------
	///  キャラクターの作成
	///
	///  <summary>
	///  キャラクターの作成
	///  </summary>
	///  
	///  <param name="body_name" type="string">
	/// ボディ名
	///  </param>
	///  <param name="hair_name" type="string">
	/// ヘア名
	///  </param>
	///  <param name="possession" type="string">
	/// 憑依タイプ
	///  </param>
	///  <param name="time_zone" type="eTimeZone">
	/// 時間帯
	///  </param>
	///  <param name="end_action" type="AppAnimationModel.CompleteAnimationModel">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	public void CreateCharacter(string body_name, string hair_name, string possession, eTimeZone time_zone, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// Forwards with set_attachment true, so the possession's attachment is set once the model
		// exists.
		this.CreateCharacter(body_name, hair_name, possession, time_zone, true, end_action);
	}

	/// -------------------------------------------------
	///  キャラクターの作成
	///
	///  <summary>
	///  キャラクターの作成
	///  </summary>
	///  
	///  <param name="body_name" type="string">
	/// ボディ名
	///  </param>
	///  <param name="hair_name" type="string">
	/// ヘア名
	///  </param>
	///  <param name="possession" type="string">
	/// 憑依タイプ
	///  </param>
	///  <param name="time_zone" type="eTimeZone">
	/// 時間帯
	///  </param>
	///  <param name="set_attachment" type="bool">
	/// アタッチメント登録の有無
	///  </param>
	///  <param name="end_action" type="AppAnimationModel.CompleteAnimationModel">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	public void CreateCharacter(string body_name, string hair_name, string possession, eTimeZone time_zone, bool set_attachment, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// Clears both block flags so the new character accepts hits and damage from the start, and
		// then runs the download-then-build coroutine.
		m_block_reaction = false;
		m_block_damage		= false;
		aeCoroutine.Execution(CallCreateCharacter(body_name, hair_name, possession, time_zone, set_attachment, end_action));
	}
	/// <summary>
	/// Follows the same flow as the name-based overload but takes model asset data, and it also
	/// resets m_is_create_character before starting.
	/// </summary>
	public void CreateCharacter(AppModelAssetData body, AppModelAssetData hair, string possession, eTimeZone time_zone, AppAnimationModel.CompleteAnimationModel end_action)
	{
		m_block_reaction	= false;
		m_block_damage		= false;
	    m_is_create_character = false;
        aeCoroutine.Execution(CallCreateCharacter(body, hair, possession, time_zone, end_action));
	}

	private IEnumerator CallCreateCharacter(AppModelAssetData body, AppModelAssetData hair, string possession, eTimeZone time_zone, AppAnimationModel.CompleteAnimationModel end_action)
	{
        // The character type is the part of the prefab name before the first underscore, so
        // "C1_body" gives "C1". The possession's assets are downloaded before the model is built.
        aeCoroutine routine = aeCoroutine.Execution(this.DownloadData(body.PREFAB.name.Split('_')[0], possession));
		while (routine != null) yield return null;

        // The model starts with the body's DEFAULT_IDLING. Once it exists, the callback fills HP
        // from the loaded status, replays the face saved in m_old_face_name, and applies
        // possession, time zone and the caller's action, in that order. The two-argument
        // SetPossession used here always registers attachments.
        aeCoroutine.Execution(this.CallCreateCharacter(body, hair, body.DEFAULT_IDLING, null, (AppAnimationModel instance) =>
		{
            m_hp = m_character_data.GetStatusData().MaxHp;
			this.PlayFaceAnimation(m_old_face_name);
			this.SetPossession(time_zone, possession);
			this.SetTimeZone(time_zone);

			if (end_action != null)	end_action(this);
		}));
	}
	private IEnumerator CallCreateCharacter(string body_name, string hair_name, string possession, eTimeZone time_zone, bool set_attachment, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// Uses the same prefix rule on body_name. The model is not built until this download
		// coroutine has finished.
		aeCoroutine routine = aeCoroutine.Execution(this.DownloadData(body_name.Split('_')[0], possession));
		while (routine != null) yield return null;

		// Builds the model with empty strings for the two extra arguments. The callback applies
		// possession with the caller's set_attachment flag, so attachment registration can be
		// skipped here.
		this.CreateCharacter(body_name, hair_name, string.Empty, string.Empty, (AppAnimationModel instance) =>
		{
			m_hp = m_character_data.GetStatusData().MaxHp;
			this.PlayFaceAnimation(m_old_face_name);
			this.SetPossession(time_zone, possession, set_attachment);
			this.SetTimeZone(time_zone);

			if (end_action != null)	end_action(this);
		});
	}

	/// -------------------------------------------------
	///  データのダウンロード
	///
	///  <summary>
	///  データのダウンロード
	///  </summary>
	///  
	///  <param name="type_name" type="string">
	/// キャラクタータイプ名
	///  </param>
	///  <param name="possession" type="string">
	/// 憑依タイプ
	///  </param>
	/// -------------------------------------------------
	private IEnumerator DownloadData(string type_name, string possession)
	{
		// SetType downloads only when the type changes, so for a type that is already loaded this
		// poll can end at once.
		this.m_character_data.SetType(type_name);
		while (!this.m_character_data.IsDownloaded())
		{
			yield return null;
		}

		// Gathers everything the possession may play: its motions and faces, plus the voice names
		// from the general, damage, wave and game-over lists.
		AppEntityCharacterPossessionData.MotionData[] motion_array = this.m_character_data.GetMotionList(possession);
		List<string> voice_list = new List<string>(this.m_character_data.GetVoiceData(possession));
		voice_list.AddRange(this.m_character_data.GetDamageVoiceList(possession));
		voice_list.AddRange(this.m_character_data.GetWaveVoiceList(possession));
		voice_list.AddRange(this.m_character_data.GetGameOverVoiceList(possession));
		// One list records every name already requested, across motions, faces and voices, so each
		// name is requested only once even if many entries share it.
		List<string> download_list = new List<string>();

		for (int i = 0; i < motion_array.Length; i++)
		{
			AppEntityCharacterPossessionData.MotionData data = motion_array[i];
			if (!download_list.Contains(data.MotionName))
			{
				download_list.Add(data.MotionName);
				AppAnimationAsset.DownloadAndCacheAnimation(eAnimationAssetType.Body, "Character", data.MotionName);
			}
			// An empty face name means the motion has no face animation, so nothing is requested
			// for it.
			if (data.FaceName != string.Empty)
			{
				if (!download_list.Contains(data.FaceName))
				{
					download_list.Add(data.FaceName);
					AppAnimationAsset.DownloadAndCacheAnimation(eAnimationAssetType.Face, "Character", data.FaceName);
				}
			}
		}

		// Each voice name is queued as a voice sound asset, in the order the four voice lists were
		// concatenated.
		for (int i = 0; i < voice_list.Count; i++)
		{
			string name = voice_list[i];
			if (!download_list.Contains(name))
			{
				download_list.Add(name);
				AppSoundAsset.DownloadAndCacheSound(eSoundAssetType.Voice, name);
			}
		}

		// The requests above are only queued. Waiting here until the asset bundle manager reports
		// completion means that when this coroutine ends, the assets have loaded too.
		while (!AppAssetBundleManager.IsLoadComplete())
		{
			yield return null;
		}
	}

	/// -------------------------------------------------
	///  キャラクターリアクションの再生
	///
	///  <summary>
	///  キャラクターリアクションの再生
	///  </summary>
	///  
	///  <param name="tag" type="string">
	///  ヒットしたコライダーのタグ
	///  </param>
	///  <param name="pos" type="vector3">
	///  ヒットしたPos
	///  </param>
	/// -------------------------------------------------
	public void PlayCharacterReactionWithPlace(
		string tag,
		Vector3 pos
	)
	{
		// While a reaction or damage motion is playing, this flag stays set and further hits are
		// ignored until the played reaction's completion callback clears it.
		if (this.m_block_reaction)	return;

		// The hit place is derived from the render objects, the spine bone, the collider tag and
		// the hit position. The current possession's reactions for that place are then read.
		AppCharacterModel.eHitPlace place = AppCharacterHitPlace.GetHitPlace(this.m_render_objects, this.GetBone(HumanBodyBones.Spine), tag, pos);
		string[] reaction_array = m_character_data.GetHitPlaceData(this.m_possession_type, place);

		// 該当場所の情報が無い場合はデフォの情報を使う
		if (reaction_array.Length < 1)	reaction_array = this.m_character_data.GetHitPlaceData(string.Empty, place);

		if (reaction_array.Length < 1)	return;

		// Random.Range with int arguments excludes its upper bound, so each index from 0 to
		// Length-1 can be picked.
		int rand = Random.Range(0, reaction_array.Length);
		this.PlayCharacterReactionFromData(
			reaction_array[rand],
			(AppMotionController instance) =>
			{
				this.ResetLookTarget();
			}
		);
		// The block is set after the reaction starts and lasts until that reaction's completion
		// callback runs.
		m_block_reaction = true;
	}

	/// -------------------------------------------------
	///  ウェーブモーションの再生
	///
	///  <summary>
	///  ウェーブモーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayWaveMotion(AppMotionController.ReactionEnd action)
	{
		// Passes the raw HP, not the 0–1 ratio from GetHpValue, so wave conditions are compared
		// against HP points.
		this.PlayWaveMotion(m_hp, action);
	}

	/// -------------------------------------------------
	///  ウェーブモーションの再生
	///
	///  <summary>
	///  ウェーブモーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayWaveMotion(float hp_value, AppMotionController.ReactionEnd action)
	{
		AppEntityCharacterPossessionData.ConditionVoiceData[] data = m_character_data.GetWaveMotionData(this.m_possession_type);
		AppEntityCharacterPossessionData.ConditionVoiceData wave_data = null;

		for (int i = 0; i < data.Length; i++)
		{
			// The wave_data == null test keeps the first entry whose inclusive range holds
			// hp_value. For example, with ranges 0–50 and 40–100, an HP of 45 selects the first
			// entry.
			if (
				hp_value >= data[i].MotionData.ConditionMin &&
				hp_value <= data[i].MotionData.ConditionMax &&
				wave_data == null
			)
			{
				wave_data = data[i];
			}
		}

		// When no range matches, nothing is played and action is not called.
		if (wave_data == null) return;

		// The wave entry names a motion, which is looked up in the current possession's motion
		// list; the idling that follows is chosen at random.
		AppEntityCharacterPossessionData.MotionData reaction_data = m_character_data.GetMotionList(this.m_possession_type, wave_data.MotionData.MotionName);
		AppEntityCharacterPossessionData.MotionData idling_data = GetRandomIdlingData();

		this.PlayCharacterReactionFromData(
			reaction_data,
			idling_data,
			wave_data.VoiceNames.ToArray(),
			(AppMotionController instance) =>
			{
				this.ResetLookTarget();

				// After head look and the saved look target are restored, the caller's action
				// receives the motion controller.
				if (action != null) action(this.GetMotionController());
            }
		);
	}

	/// -------------------------------------------------
	///  勝利モーションの再生
	///
	///  <summary>
    ///  勝利モーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayWinMotion(AppMotionController.ReactionEnd action)
	{
		// HP is passed as a percentage. For example, 30 of 120 HP gives 0.25 * 100 = 25, which is
		// then tested against the win ranges.
		this.PlayWinMotion(this.GetHpValue() * 100.0f, this.GetWetValue(), action);
	}

	/// -------------------------------------------------
	///  勝利モーションの再生
	///
	///  <summary>
	///  勝利モーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayWinMotion(float hp_value, float wet_value, AppMotionController.ReactionEnd action)
	{
		// Empty names are passed to SetWaitMotion before the win motion is chosen and played.
		this.SetWaitMotion(string.Empty, string.Empty, null);

		AppEntityCharacterPossessionData.MotionData[]		motion_array	= this.m_character_data.GetMotionList(this.m_possession_type);
		AppEntityCharacterPossessionData.ConditionMotionData[]	win_array	= this.m_character_data.GetWinMotionData(this.m_possession_type);

		string motion_name = string.Empty;
		string loop_name = string.Empty;

		// Each win entry is matched to motions by name. Its range is tested against hp_value when
		// the motion is a WinAction and against wet_value when it is a WinLoop. The first match of
		// each kind is kept, and a name stays empty if nothing matched.
		for (int i = 0; i < win_array.Length; i++)
		{
			AppEntityCharacterPossessionData.ConditionMotionData win = win_array[i];
			for (int j = 0; j < motion_array.Length; j++)
			{
				AppEntityCharacterPossessionData.MotionData motion = motion_array[j];
				if (win.MotionName == motion.MotionName)
				{
					if (motion.MotionType == AppCharacterModel.eMotionType.WinAction)
					{
						if (
							hp_value >= win.ConditionMin &&
							hp_value <= win.ConditionMax &&
							motion_name == string.Empty
						)
						{
							motion_name = motion.MotionName;
						}
					}
					if (motion_array[j].MotionType == AppCharacterModel.eMotionType.WinLoop)
					{
						if (
							wet_value >= win.ConditionMin &&
							wet_value <= win.ConditionMax &&
							loop_name == string.Empty
						)
						{
							loop_name = motion.MotionName;
						}
					}
				}
			}
		}

		// ヘッドルック解除
		this.SetHeadLookEnable(false);

		// The string overload resolves both names in the possession's motion list. An action name
		// with no match gives null reaction data, so action is called at once.
		this.PlayCharacterReactionFromData(
			motion_name,
			loop_name,
			action
		);
	}

	/// -------------------------------------------------
	///  ゲームオーバー・モーションの再生
	///
	///  <summary>
	///  ゲームオーバー・モーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayGameoverMotion(
		eGameOverType gameover_type
	)
	{
		this.SetWaitMotion(string.Empty, string.Empty, null);

		AppEntityCharacterPossessionData.MotionData[] data = m_character_data.GetMotionList(m_possession_type);
		AppEntityCharacterPossessionData.MotionData action_data = null;
		AppEntityCharacterPossessionData.MotionData idling_data = null;

		// Each match overwrites the previous one, so the last LoseAction and the last LoseLoop
		// entries in list order are used.
		for (int i = 0; i < data.Length; i++)
		{
			AppEntityCharacterPossessionData.MotionData p_data = data[i];
			if (p_data.MotionType == eMotionType.LoseAction)	action_data = p_data;
			if (p_data.MotionType == eMotionType.LoseLoop)		idling_data = p_data;
		}

		// With no LoseAction entry there is no game-over motion, and nothing is played.
		if (action_data == null) return;

		// Game-over voice entries are looked up by game-over type and motion name, separately for
		// the action and for the loop that follows it.
		AppEntityCharacterPossessionData.GameOverData game_over_data = m_character_data.GetGameOverData(this.m_possession_type, gameover_type, action_data.MotionName);
		AppEntityCharacterPossessionData.GameOverData idling_voice_data = m_character_data.GetGameOverData(this.m_possession_type, gameover_type, idling_data.MotionName);

		// ヘッドルック解除
		this.SetHeadLookEnable(false);

		// The timers are re-armed, and the look target is cleared through the base class so the
		// saved m_look_target is kept. The action's face is shown now; the loop's face waits for
		// the action to end.
		this.SetNextIdleTime();
		this.SetNextBlinkTime();
		base.SetLookTarget(null);
		this.PlayFaceAnimation(action_data.FaceName);

		// When the action ends, both block flags are cleared and the loop's face is shown. The
		// loop's game-over voices play if an entry exists; otherwise the voices keyed by the
		// loop's motion name play.
		this.PlayReaction(action_data.MotionName, idling_data.MotionName, action_data.ExitTime, action_data.BlendValue, idling_data.BlendValue, (AppMotionController instance) =>
			{
				m_block_reaction = false;
				m_block_damage = false;
				this.PlayFaceAnimation(idling_data.FaceName);
				if (idling_voice_data != null)
				{
					this.PlayRandomVoice(idling_voice_data.VoiceNames.ToArray());
				}
				else
				{
					this.PlayVoice(idling_data.MotionName);
				}
			}
		);

		// The action's voice starts immediately, with the same fallback to voices keyed by motion
		// name.
		if (game_over_data != null)
		{
			this.PlayRandomVoice(game_over_data.VoiceNames.ToArray());
		}
		else
		{
			this.PlayVoice(action_data.MotionName);
		}
	}

	/// -------------------------------------------------
	///  ダメージモーションの再生
	///
	///  <summary>
	///  ダメージモーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayDamageMotion(int damage)
	{
		// Damage is ignored while a damage motion is in progress, until the reaction's completion
		// callback clears the flag.
		if (this.m_block_damage)	return;
		string motion_name = string.Empty;
		// The damage value selects the first damage entry whose inclusive range holds it. Null
		// means no motion is defined for that amount, and nothing happens.
		AppEntityCharacterPossessionData.ConditionVoiceData data = m_character_data.GetDamageData(this.m_possession_type, damage);
		if (data == null) return;

		motion_name = data.MotionData.MotionName;

		AppEntityCharacterPossessionData.MotionData reaction_data = m_character_data.GetMotionList(this.m_possession_type, motion_name);
		// The idling that follows the damage motion is chosen at random and also updates
		// m_idling_face.
		AppEntityCharacterPossessionData.MotionData idling_data = GetRandomIdlingData();

		this.PlayCharacterReactionFromData(
			reaction_data,
			idling_data,
			data.VoiceNames.ToArray(),
			(AppMotionController instance) =>
			{
				this.ResetLookTarget();
			}
		);
		// Both flags are set, so neither hits nor further damage can interrupt the damage motion
		// before it ends.
		m_block_reaction = true;
		m_block_damage = true;
	}

	/// -------------------------------------------------
	///  ゲームスタートモーションの再生
	///
	///  <summary>
	///  ゲームスタートモーションの再生
	///  </summary>
	/// -------------------------------------------------
	public void PlayStartMotion()
	{
		string motion_name = string.Empty;
		// Each iteration overwrites the name, so the last StartAction entry is played. With none,
		// the name stays empty and an empty name is looked up.
		AppEntityCharacterPossessionData.MotionData[] motion = m_character_data.GetMotionList(this.m_possession_type, AppCharacterModel.eMotionType.StartAction);
		foreach (AppEntityCharacterPossessionData.MotionData data in motion)
		{
			motion_name = data.MotionName;
		}

		this.PlayCharacterReactionFromData(
			motion_name,
			(AppMotionController instance) =>
			{
				this.ResetLookTarget();
			}
		);
		// The wait motion is registered after the start reaction has begun.
		this.ApplyWaitMotion();
	}

	/// <summary>
	/// ランダムアイドリングアニメーションを再生する
	/// </summary>
	public void PlayRandomIdling()
	{
		// GetRandomIdlingData also records the chosen face in m_idling_face, which the wait
		// motion's callback uses later.
		AppEntityCharacterPossessionData.MotionData data = GetRandomIdlingData();
		this.PlayFaceAnimation(data.FaceName);
		this.PlayIdling(data.MotionName);
	}

	/// -------------------------------------------------
	///  憑依状態のセットアップ
	///
	///  <summary>
	/// 憑依状態のセットアップ
	///  </summary>
	///  
	///  <param name="possession_type" type="string">
	/// 憑依タイプ
	///  </param>
	/// -------------------------------------------------
	public void SetPossession(eTimeZone time_zone, string possession_type)
	{
		// Always registers attachments, swapping the old possession's attachment for the new one.
		this.SetPossession(time_zone, possession_type, true);
	}

	/// -------------------------------------------------
	///  憑依状態のセットアップ
	///
	///  <summary>
	///  憑依状態のセットアップ
	///  </summary>
	///  
	///  <param name="possession_type" type="string">
	///  憑依タイプ
	///  </param>
	///  <param name="set_attachment" type="bool">
	///  アタッチの有無
	///  </param>
	/// -------------------------------------------------
	public void SetPossession(eTimeZone time_zone, string possession_type, bool set_attachment)
	{
		if (set_attachment)
		{
			AppEntityCharacterBaseData.PossessionData[] list = m_character_data.GetPossessionList();
			string old_attachment_name = string.Empty;
			string attachment_name = string.Empty;

			// Both attachment names must be read before m_possession_type is overwritten. The
			// current type gives the attachment to remove and the new type the one to add; a type
			// missing from the list leaves its name empty.
			for (int i = 0; i < list.Length; i++)
			{
				if (this.m_possession_type == list[i].PossessionType)		old_attachment_name = list[i].AttachmentName;
				if (possession_type == list[i].PossessionType)	attachment_name = list[i].AttachmentName;
			}

			// The old attachment is deleted before the new one is set for the given time zone.
			this.DeleteAttachment(old_attachment_name);
			this.SetAttachment(time_zone, attachment_name);
		}

		// Once the type changes, the idling motion and the wait motion are taken from the new
		// possession's motions.
		this.m_possession_type = possession_type;
		this.PlayRandomIdling();
		this.ApplyWaitMotion();
	}

	/// <summary>
	/// 憑依状態のリセット
	/// </summary>
	public void ResetPossession()
	{
		this.ResetPossession(true);
	}

	/// -------------------------------------------------
	///  憑依状態のリセット
	///
	///  <summary>
	///  憑依状態のリセット
	///  </summary>
	/// -------------------------------------------------
	public void ResetPossession(bool delete_attachment)
	{
		// Only the current possession's attachment is removed. The type then returns to the empty
		// default, and idling and the wait motion are re-chosen from the default data.
		if (delete_attachment)
		{
			AppEntityCharacterBaseData.PossessionData[] list = m_character_data.GetPossessionList();
			string attachment_name = string.Empty;

			for (int i = 0; i < list.Length; i++)
			{
				if (this.m_possession_type == list[i].PossessionType)	attachment_name = list[i].AttachmentName;
			}

			this.DeleteAttachment(attachment_name);
		}

		this.m_possession_type = string.Empty;
		this.PlayRandomIdling();
		this.ApplyWaitMotion();
	}

	/// <summary>
	/// HPバーの長さを取得する
	/// </summary>
	/// <returns></returns>
	public float GetHpValue()
	{
		// Returns the ratio of current to maximum HP as a float. For example, 45 of 60 gives 0.75.
		return (float)this.m_hp / (float)this.m_character_data.GetStatusData().MaxHp;
	}

	/// -------------------------------------------------
	///  HPの加算
	///
	///  <summary>
	///  HPの加算
	///  </summary>
	/// -------------------------------------------------
	public void AddHp(int value)
	{
		// Only the upper bound is clamped. For example, 90 + 25 with a maximum of 100 gives 100,
		// while a negative value can take HP below zero.
		this.m_hp	= (this.m_hp + value > this.m_character_data.GetStatusData().MaxHp) ? this.m_character_data.GetStatusData().MaxHp : this.m_hp + value;
	}

	/// -------------------------------------------------
	///  HPの代入
	///
	///  <summary>
	///  HPの代入
	///  </summary>
	/// -------------------------------------------------
	public void SetHp(int value)
	{
		// Stored as given, with no clamping to the maximum.
		this.m_hp = value;
	}

	/// -------------------------------------------------
	///  ダメージの代入
	///
	///  <summary>
	///  ダメージの代入
	///  </summary>
	/// -------------------------------------------------
	public void SetDamage(int value)
	{
		// Subtracted with no lower bound, so HP can become negative.
		this.m_hp -= value;
	}

	/// <summary>
	/// 頭のボーン情報を取得する
	/// </summary>
	/// <returns></returns>
	public Transform GetHeadBone()
	{
		return GetBone(HumanBodyBones.Head);
	}

	#endregion

	#region "基本メソッド"

	// 初期化前処理
	// 各種値をリセットする
	public override void Reset()
	{
		// HP is refilled only when status data is available, and then the base reset runs.
		if (m_character_data.GetStatusData() != null)
		{
			this.m_hp		= m_character_data.GetStatusData().MaxHp;
		}
		base.Reset();
	}

	/// <summary>
	/// Refills HP and re-arms the idle and blink timers without calling base.Reset.
	/// </summary>
	public void ResetWithOutWet()
	{
		if (m_character_data.GetStatusData() != null)
		{
			this.m_hp		= m_character_data.GetStatusData().MaxHp;
		}
		base.SetNextIdleTime();
		base.SetNextBlinkTime();
	}

	/// -------------------------------------------------
	///  データからのリアクション再生
	///
	///  <summary>
	///  データからのリアクション再生
	///  </summary>
	///  
	///  <param name="reaction_name" type="string">
	///  リアクション名
	///  </param>
	///  <param name="end_action" type="AppMotionController.ReactionEnd">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	private void PlayCharacterReactionFromData(string reaction_name, AppMotionController.ReactionEnd end_action)
	{
		// The reaction is resolved by name in the current possession, and the idling that follows
		// is random.
		this.PlayCharacterReactionFromData(m_character_data.GetMotionList(this.m_possession_type, reaction_name), GetRandomIdlingData(), end_action);
	}

	/// -------------------------------------------------
	///  データからのリアクション再生
	///
	///  <summary>
	///  データからのリアクション再生
	///  </summary>
	///  
	///  <param name="reaction_name" type="string">
	///  リアクション名
	///  </param>
	///  <param name="end_action" type="AppMotionController.ReactionEnd">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
    private void PlayCharacterReactionFromData(string reaction_name, string idling_name, AppMotionController.ReactionEnd end_action)
	{
		// Both names are resolved in the current possession's motion list, and either can come
		// back null if it has no match.
		this.PlayCharacterReactionFromData(m_character_data.GetMotionList(this.m_possession_type, reaction_name), m_character_data.GetMotionList(this.m_possession_type, idling_name), end_action);
	}

	/// -------------------------------------------------
	///  データからのリアクション再生
	///
	///  <summary>
	///  データからのリアクション再生
	///  </summary>
	///  
	///  <param name="reaction_data" type="AppEntityCharacterPossessionData.MotionData">
	///  リアクションデータ
	///  </param>
	///  <param name="end_action" type="AppMotionController.ReactionEnd">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	private void PlayCharacterReactionFromData(AppEntityCharacterPossessionData.MotionData reaction_data, AppEntityCharacterPossessionData.MotionData idling_data, AppMotionController.ReactionEnd end_action)
	{
		// The idle and blink timers are re-armed first, even when nothing is played.
		this.SetNextIdleTime();
		this.SetNextBlinkTime();

		// Without reaction data, the end action runs straight away and the block flags are left
		// unchanged.
		if (reaction_data == null)
		{
			end_action(this.GetMotionController());
			return;
		}

		// Calling the base method clears the look target without overwriting m_look_target, so
		// ResetLookTarget can restore it later.
		base.SetLookTarget(null);
		this.PlayFaceAnimation(reaction_data.FaceName);
		// PlayReaction receives the reaction's exit time and both blend values, and the callback
		// runs when the reaction ends.
		this.PlayReaction(reaction_data.MotionName, idling_data.MotionName, reaction_data.ExitTime, reaction_data.BlendValue, idling_data.BlendValue, (AppMotionController instance) =>
			{
				// Clearing the flags here ends the block that the hit and damage handlers set when
				// they started this reaction.
				m_block_reaction = false;
				m_block_damage	= false;
				this.PlayFaceAnimation(idling_data.FaceName);
				this.PlayVoice(idling_data.MotionName);

                if (end_action != null)	end_action(this.GetMotionController());
			}
        );
		// The reaction's voice, looked up by its motion name, starts right after the motion.
		this.PlayVoice(reaction_data.MotionName);
	}

	/// -------------------------------------------------
	///  データからのリアクション再生
	///
	///  <summary>
	///  データからのリアクション再生
	///  </summary>
	///  
	///  <param name="reaction_data" type="AppEntityCharacterPossessionData.MotionData">
	///  リアクションデータ
	///  </param>
	///  <param name="end_action" type="AppMotionController.ReactionEnd">
	///  終了時アクション
	///  </param>
	/// -------------------------------------------------
	private void PlayCharacterReactionFromData(AppEntityCharacterPossessionData.MotionData reaction_data, AppEntityCharacterPossessionData.MotionData idling_data, string[] voice_names, AppMotionController.ReactionEnd end_action)
	{
		// Same flow as the three-argument overload, except that the reaction's voice is picked
		// from voice_names instead of by motion name.
		this.SetNextIdleTime();
		this.SetNextBlinkTime();

		if (reaction_data == null)
		{
			end_action(this.GetMotionController());
			return;
		}

		base.SetLookTarget(null);
		this.PlayFaceAnimation(reaction_data.FaceName);
		this.PlayReaction(reaction_data.MotionName, idling_data.MotionName, reaction_data.ExitTime, reaction_data.BlendValue, idling_data.BlendValue, (AppMotionController instance) =>
			{
				m_block_reaction = false;
				m_block_damage	= false;
				this.PlayFaceAnimation(idling_data.FaceName);
				this.PlayVoice(idling_data.MotionName);

				if (end_action != null)	end_action(this.GetMotionController());
			}
        );
		this.PlayRandomVoice(voice_names);
	}

	/// -------------------------------------------------
	///  ボイスを再生する
	///
	///  <summary>
	///  ボイスを再生する
	///  </summary>
	///  
	///  <param name="motion_name" type="string">
	///  モーション名
	///  </param>
	/// -------------------------------------------------
	private void PlayVoice(string motion_name)
	{
		// A motion with no voice entry yields null, which PlayRandomVoice ignores.
		string[] voice_names = m_character_data.GetVoiceData(this.m_possession_type, motion_name);
		this.PlayRandomVoice(voice_names);
	}

	/// -------------------------------------------------
	///  ランダムにボイスを再生する
	///
	///  <summary>
	///  ランダムにボイスを再生する
	///  </summary>
	///  
	///  <param name="voice_names" type="string[]">
	///  ボイス名配列
	///  </param>
	/// -------------------------------------------------
	private void PlayRandomVoice(string[] voice_names)
	{
        if (voice_names != null)
		{
	        // One name is picked uniformly; the int overload of Random.Range excludes Length.
	        int voice_index = Random.Range(0, voice_names.Length);

			// The mouth animation starts only when Play returns zero or more. The callback passed
			// to Play stops it when the voice ends.
			if (AppAssetSoundManager.GetVoice().Play(voice_names[voice_index], Vector3.zero, null, () =>
				{
					this.StopMouthAnimation();
				}
				) >= 0)
			{
				// The lip-sync speed is looked up by voice name in the current possession,
				// defaulting to 0.1.
				float speed = m_character_data.GetLipSyncSpeed(this.m_possession_type, voice_names[voice_index]);
				this.StartMouthAnimation(speed);
			}
		}
	}

	/// -------------------------------------------------
	///  既に再生済みのモーションかどうかをチェック
	///
	///  <summary>
	///  既に再生済みのモーションかどうかをチェック
	///  </summary>
	///  
	///  <param name="motion_list" type="AppEntityCharacterPossessionData.MotionData[]">
	///  一時禁止モーションリスト
	///  </param>
	///  <param name="motion_name" type="string">
	///  モーション名
	///  </param>
	///  
	///  <returns type="bool">
	///  禁止モーションならtrue
	///  </returns>
	/// -------------------------------------------------
	private bool IsPlayMotion(AppEntityCharacterPossessionData.MotionData[] motion_list, string motion_name)
	{
		// A null list counts as no match; otherwise the method returns true when any entry has
		// exactly this name.
		if (motion_list == null)	return false;

		for (int i = 0; i < motion_list.Length; i++)
		{
			if (motion_list[i].MotionName == motion_name)	return true;
		}
		return false;
	}

	/// -------------------------------------------------
	///  待ちモーションの保存
	///
	///  <summary>
	///  待ちモーションの保存
	///  </summary>
	/// -------------------------------------------------
	private void ApplyWaitMotion()
	{
		// Only the first WaitAction of the current possession is used. With none, SetWaitMotion is
		// not called and the previously set wait motion is left as it was.
		AppEntityCharacterPossessionData.MotionData[] waits = m_character_data.GetMotionList(this.m_possession_type, AppCharacterModel.eMotionType.WaitAction);
		AppEntityCharacterPossessionData.MotionData reaction = (waits.Length > 0) ? waits[0] : null;
		if (reaction != null)
		{
			this.SetWaitMotion(
				reaction.MotionName,
				reaction.FaceName,
				(AppMotionController controller) =>
				{
					// When the wait motion ends, the face returns to the one recorded by the
					// latest GetRandomIdlingData call.
					this.PlayFaceAnimation(this.m_idling_face);
				}
			);
		}
	}

	/// -------------------------------------------------
	///  ランダムなアイドリングデータの取得
	///
	///  <summary>
	///  ランダムなアイドリングデータの取得
	///  </summary>
	///  
	///  <returns type="AppEntityCharacterPossessionData.MotionData">
	///  アイドリングデータ
	///  </returns>
	/// -------------------------------------------------
	private AppEntityCharacterPossessionData.MotionData GetRandomIdlingData()
	{
		AppEntityCharacterPossessionData.MotionData[] idlings = m_character_data.GetMotionList(this.m_possession_type, AppCharacterModel.eMotionType.Idling);

		// Picks an index from 0 to Length-1 and stores that entry's face for the wait motion's
		// callback.
		int rand = Random.Range(0, idlings.Length);
		this.m_idling_face = idlings[rand].FaceName;
		return idlings[rand];
	}

	/// <summary>
	/// Look対象を元に戻す
	/// </summary>
	private void ResetLookTarget()
	{
		// Head look is re-enabled and the saved target is reapplied through the override, undoing
		// the clear done when a reaction started.
		this.SetHeadLookEnable(true);
		this.SetLookTarget(this.m_look_target);
	}

	/// <summary>
	/// Look対象を設定する
	/// </summary>
	public override void SetLookTarget(Transform target)
	{
		// The target is saved before it is passed on, so reactions that clear the look through the
		// base class can restore it afterwards.
		this.m_look_target = target;
		base.SetLookTarget(target);
	}
	#endregion

	#region "メンバ変数"

	/// <summary>
	/// HP
	/// </summary>
	private int m_hp;

	/// <summary>
	/// リアクションをブロックするか
	/// </summary>
	private bool m_block_reaction;

	/// <summary>
	/// ダメージをブロックするか
	/// </summary>
	private bool m_block_damage;

	/// <summary>
	/// 直前のLook対象
	/// </summary>
	private Transform m_look_target;

	/// <summary>
	/// 最後のアイドリングの定義された顔
	/// </summary>
	private string m_idling_face;
	#endregion

	/// <summary>
	/// Together with a motion name, this type selects the game-over voice data used by
	/// PlayGameoverMotion.
	/// </summary>
	public enum eGameOverType
	{
		Lose,
		GiveUp,
	}
}
#endregion // AppCharacter
