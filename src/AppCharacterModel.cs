/*
 * Builds and runs a character made of a body model, which is this object, plus separately loaded
 * face, hair and shadow models attached to it. CreateCharacter starts a coroutine chain. It
 * downloads the body and hair, resolves the idling motion and wet data, loads character data, the
 * face and the shadow, then rebuilds the animated body. In the completion callback it frees the
 * replaced bundles, merges the parts and sets m_is_create_character. Execution plays idle wait
 * motions and auto-blinks only once that flag is set. Wetness, alpha, time-zone colour, pause and
 * deletion are forwarded from the body to its parts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using aeUnityEngine;

// キャラクターの見た目
public class AppCharacterModel : AppWetModel
{
	// 頭のマージする部分のボーン名
	private const string MARGE_BONE_NAME = "bn_head";

	// ボディに比べて少しだけ影響度を下げる
	private const float BODY_WET_SCALE = 0.8f;

	// 髪の毛モデル
	protected AppHeadModel m_hair_model;

	// 顔モデル
	private AppHeadModel m_face_model;

	// 影モデル
	private AppShadowModel m_shadow;

	// キャラクターの中央位置
	private Vector3 m_center_position;

	// 顔の挙動
	private AppHeadLookController m_head_look;

	// 動く骨コンポーネント
	private AppSwingJoint[] m_swing_joints;

	// 次のまばたき時間
	private float m_next_blink_time;

	// 自動で瞬きするフラグ
	private bool m_is_auto_blink;

	// 次の待機モーション時間
	private float m_next_wait_motion_time;

	// 待機モーションリスト
	private string m_wait_motion_name;

	// 待機中のフェイスモーション
	private string m_wait_face_name;

	// 前回のフェイスモーション名
	protected string m_old_face_name;

	// 憑依タイプ
	protected string m_possession_type;

	// 待機モーションエンド時のデリゲート
	public AppMotionController.ReactionEnd m_wait_motion_end;

	// ボディのデータ
	private AppModelAssetData m_body_data;

	// 髪のデータ
	private AppModelAssetData m_hair_data;

	// 顔のデータ
	private AppModelAssetData m_face_data;

	// 影のデータ
	private AppModelAssetData m_shadow_data;

	// キャラクター作成オンリーフラグ
	protected bool m_is_create_character;

	// キャラクターデータ
	protected AppCharacterData m_character_data;

	// 前回のボディのダウンロードID
	private long m_old_body_download_id;

	// 今回のボディのダウンロードID
	private long m_new_body_download_id;

	// 前回の髪のダウンロードID
	private long m_old_hair_download_id;

	// 今回の髪のダウンロードID
	private long m_new_hair_download_id;

	// インゲーム時のモデル設定
	public enum eMotionType
	{
		None,			// なし
		Idling,			// 待機
		WaitAction,		// 非待機時アクション
		Reaction,		// 被リアクション
		DamageAction,	// 被ダメージアクション
		StartAction,	// 開始時アクション
		WaveAction,		// 合図時アクション
		WinAction,		// 勝利時アクション
		WinLoop,		// 勝利時ループ
		LoseAction,		// 敗北時アクション
		LoseLoop,		// 敗北時ループ
	}

	// 当たった場所
	public enum eHitPlace
	{
		None,			// なし
		Face,			// 顔
		Head,			// 後頭部
		LeftBack,		// 背中左
		RightBack,		// 背中右
		LeftChest,		// 胸左
		RightChest,		// 胸中
		Stomach,		// ①お腹
		Butt,			// お尻
		LeftArm,		// 腕左
		RightArm,		// 腕右
		LeftThigh,		// 腿左
		RightThigh,		// 腿右
		LeftFoot,		// 足首左
		RightFoot,		// 足首右
		LeftMulti,		// ②腕左と足首左
		RightMulti,		// ③腕右と足首右
	}

	//=========================================================================
	///@brief	コンストラクタ
	//=========================================================================
	public AppCharacterModel():
		base()
	{
		m_hair_model = new AppHeadModel();
		m_face_model = new AppHeadModel();
		m_shadow = new AppShadowModel();

		// ポーズのレベル設定
		SetPauseLv(1);

		m_wait_motion_name = string.Empty;
		m_wait_face_name = string.Empty;

		m_is_auto_blink = true;

		m_possession_type = string.Empty;


		m_old_face_name = string.Empty;

		// Created once and reused across rebuilds: each build calls SetType on it, and Release
		// frees it.
		m_character_data = new AppCharacterData();

		// -1 means no bundle yet; the first build copies its new ids into the old ones, so nothing
		// is deleted on the first creation.
		m_old_body_download_id = -1;
		m_new_body_download_id = -1;
		m_old_hair_download_id = -1;
		m_new_hair_download_id = -1;
	}

	//=========================================================================
	///@brief	更新
	//=========================================================================

	public override void Execution ()
	{
		// Without a game object the whole update is skipped, base update included.
		if(!m_game_object)
			return;

		base.Execution();

		// CreateCharacter clears this flag and the build callback sets it last, so idle motions
		// and blinks never run while the model is being rebuilt.
		if(m_is_create_character)
		{
			if(GetMotionController().IsIdling())
			{
				// アイドリング待機
				if(m_next_wait_motion_time < aeTime.GetTime() && m_wait_motion_name != string.Empty)
				{
					// A wait motion fires only while idling, after its random deadline has passed
					// and only if SetWaitMotion gave a non-empty name; the timer then restarts for
					// another random interval.
					PlayReaction(m_wait_motion_name, m_wait_motion_end);

					if(m_wait_face_name != string.Empty)
						PlayFaceAnimation(m_wait_face_name);

					SetNextIdleTime();
				}

				if(IsPlayingFaceAnimation())
				{
					// Pushing the blink deadline forward on every frame a face animation plays
					// means an auto-blink comes only after the face has been free for a full
					// random blink interval.
					SetNextBlinkTime();
				}

				if(m_next_blink_time < aeTime.GetTime() && m_is_auto_blink)
				{
					// A random draw chooses between a single and a double blink each time the
					// blink deadline passes.
					if(aeRandom.Range(0, 2) == 0)
					{
						// まばたき 1回
						EyeBlinkOnce();
					}
					else
					{
						// まばたき 2回
						EyeBlinkTwice();
					}

					SetNextBlinkTime();
				}
			}
			else
			{
				// Outside idling both deadlines are restarted every frame. After a reaction ends,
				// the first wait motion therefore comes at least MinIdleTime later, for example 5
				// seconds when MinIdleTime is 5.
				SetNextIdleTime();
				SetNextBlinkTime();
			}
		}
	}

	//=========================================================================
	///@brief	特定のアニメーションをダウンロードしておく
	//=========================================================================

	public bool DownloadAnimationClips(eAnimationAssetType type, string[] names)
	{
		// Returns true only when every name is already cached. Each missing name starts a download
		// with no callback and counts as not ready, so callers poll until true. An empty array
		// gives 0 == 0 and returns true.
		int download_count = 0;

		for(int i = 0; i < names.Length; i++)
		{
			string name = names[i];

			if(!AppAnimationAsset.GetAnimation(type, "Character", name))
			{
				AppAnimationAsset.DownloadAndCacheAnimation(type, "Character", names[i], null);
				continue;
			}

			download_count++;
		}

		if(download_count == names.Length)
			return true;

		return false;
	}

	//=========================================================================
	///@brief	モーションのクリップを取得
	//=========================================================================
	
	public AnimationClip[] GetAnimationClips(eAnimationAssetType type, string[] names)
	{
		// Names that are not cached are skipped, so the result can be shorter than names and its
		// positions need not match the input order.
		var clip_list = new List<AnimationClip>();

		for(int i = 0; i < names.Length; i++)
		{
			string name = names[i];

			if(AppAnimationAsset.GetAnimation(type, "Character", name))
			{
				clip_list.Add(AppAnimationAsset.GetAnimation(type, "Character", name));
				continue;
			}
		}

		return clip_list.ToArray();
	}


	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================

	public void CreateCharacter(string body_name, string hair_name)
	{
		// 生成
		CreateCharacter(body_name, hair_name, null, null);
	}

	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================

	public void CreateCharacter(string body_name, string hair_name, string default_idling)
	{
		// 生成
		CreateCharacter(body_name, hair_name, default_idling, null);
	}

	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================
	
	public void CreateCharacter(string body_name, string hair_name, string default_idling, string wet_data_name)
	{
		// 生成
		CreateCharacter(body_name, hair_name, default_idling, wet_data_name, null);
	}

	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================

	public void CreateCharacter(string body_name, string hair_name, string default_idling, string wet_data_name, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// 生成フラグを落とす
		m_is_create_character = false;

		// The flag is cleared before the coroutine starts, so IsCreate stays false until the new
		// build finishes. The shorter overloads pass null for omitted arguments, and a null idling
		// name falls back to the body's default.
		aeCoroutine.Execution(CallCreateCharacter(body_name, hair_name, default_idling, wet_data_name, end_action));
	}

	//=========================================================================
	///@brief	キャラクター作成開始
	//=========================================================================

	private IEnumerator CallCreateCharacter(string body_name, string hair_name, string default_idling, string wet_data_name, AppAnimationModel.CompleteAnimationModel end_action)
	{
		// ダウンロード開始
		var body = AppCharacterAsset.DownloadAndCacheModel(eCharacterModelType.Body, body_name); 
		// The download calls return the ids later used to delete the bundles once they have been
		// replaced.
		var hair = AppCharacterAsset.DownloadAndCacheModel(eCharacterModelType.Hair, hair_name); 

		// 初回の場合は初期化
		if(m_old_body_download_id == -1)
			m_old_body_download_id = body;
		if(m_old_hair_download_id == -1)
			m_old_hair_download_id = hair;

		// 今回ダウンロードしたものIDを登録
		m_new_body_download_id = body;
		// Old and new ids are compared only after the new body exists, so the previous body and
		// hair bundles stay loaded until their replacements are built.
		m_new_hair_download_id = hair;

		// ロード完了まで待つ
		while(!AppAssetBundleManager.IsLoadComplete())
			yield return null;

		// Read only after every pending bundle has loaded, so the cache holds the body asset.
		var body_model = AppCharacterAsset.GetModel(eCharacterModelType.Body, body_name);

		// ボディにアイドリング待機が指定されてたらそれを使う
		if(default_idling == null || default_idling == string.Empty)
		{
			// A null or empty idling name uses the body asset's own default idling motion.
			default_idling = body_model.DEFAULT_IDLING;
		}

		if(wet_data_name != string.Empty)
		{
			// 味方の為、テンポラリで濡れデータ保持を行う
			AppCharacterAsset.DownloadWetData(wet_data_name);
		}

		// Wet data is requested only for a non-empty name, and this second wait lets that download
		// finish before GetWetData reads it.
		while(!AppAssetBundleManager.IsLoadComplete())
			yield return null;

		// 生成開始
		aeCoroutine.Execution(CallCreateCharacter(body_model, 
			AppCharacterAsset.GetModel(eCharacterModelType.Hair, hair_name), default_idling, AppCharacterAsset.GetWetData(wet_data_name), 
			delegate(AppAnimationModel instance)
			{
				// The inner build applies the asset's wet data before this callback runs, so for
				// the name "GAME" the state stored by SaveTemporaryWetData overrides it.
				if(wet_data_name == "GAME")
				{
					// テンポラリで濡れデータ保持
					LoadTemporaryWetData();
				}

				// The caller's callback runs last, after any temporary wet state has been
				// restored.
				if(end_action != null)
					end_action(this);
			} ));
	}

	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================
	
	protected IEnumerator CallCreateCharacter(AppModelAssetData body, AppModelAssetData hair, string default_idling, AppCharacterWetSO wet_data, AppAnimationModel.CompleteAnimationModel end_action)
	{
		m_body_data = body;
		m_hair_data = hair;

		// The type is the body prefab name up to its first '_'. For a prefab "abc_body" it is
		// "abc", and the face asset becomes "abc_MOD_0"; a name without '_' is used whole.
		string type_name = m_body_data.PREFAB.name.Split('_')[0];

		// キャラクター情報の設定
		m_character_data.SetType(type_name);

		// Character data must be downloaded first, because the motion list and the status data
		// used for idle and blink timing come from it.
		while(!m_character_data.IsDownloaded())
			yield return null;

		// 顔、影のデータをダウンロード
		AppCharacterAsset.DownloadAndCacheModel(eCharacterModelType.Face, type_name + "_MOD_0");
		AppCharacterAsset.DownloadAndCacheModel(eCharacterModelType.Shadow, "Shadow");

		while(!AppAssetBundleManager.IsLoadComplete())
			yield return null;

		// 顔のデータを設定
		m_face_data = AppCharacterAsset.GetModel(eCharacterModelType.Face, type_name + "_MOD_0");

		// 影のデータを設定
		m_shadow_data = AppCharacterAsset.GetModel(eCharacterModelType.Shadow, "Shadow");

		// 顔のアニメーション名を取得しておく
		string face_name = m_character_data.GetMotionList(string.Empty, default_idling).FaceName;
		// Remembered as the face that PlayCharacterReaction returns to after a reaction ends.
		m_old_face_name = face_name;

		// 必要があればアイドリングの変更
		ReleaseMotionController();
		// The old motion controller is released and the old body, attachments, hair, face and
		// shadow are deleted before the new body is created.
		Delete();

		// 生成
		base.CreateFaceAnimationModel(m_body_data.PREFAB, "Character", default_idling, delegate(AppAnimationModel instance)
		{
			if(m_old_body_download_id != m_new_body_download_id)
			{
				// The previous body bundle is freed only when this build used a different one, and
				// the new id then becomes the old one for the next rebuild.
				AppAssetBundleCache.DeleteAssetBundle(m_old_body_download_id);

				// 今回削除したものをIDを登録
				m_old_body_download_id = m_new_body_download_id;
			}

			if(m_old_hair_download_id != m_new_hair_download_id)
			{
				// The same replacement rule is applied to the hair bundle.
				AppAssetBundleCache.DeleteAssetBundle(m_old_hair_download_id);

				// 今回削除したものをIDを登録
				m_old_hair_download_id = m_new_hair_download_id;
			}

			// セッティング
			AppAssetPrefabSetting.PrefabSetting(m_body_data.SETTING_TEXT, GetGameObject());

			// Scans the render objects again after the prefab settings are applied and resets
			// every wet component to dry.
			InitializeWetDraw();

			// モデルデータ
			CreateModelSetting(type_name, wet_data);

			// end_action runs before the flag is set, so IsCreate still returns false inside the
			// callback.
			if(end_action != null)
				end_action(this);

			m_is_create_character = true;
		} );
	}

	//=========================================================================
	///@brief	キャラクターの作成
	//=========================================================================
	
	private void CreateModelSetting(string type_name, AppCharacterWetSO wet_data)
	{
		// The possession type is reset on every build.
		m_possession_type = string.Empty;

		// The body hierarchy must contain a child named MARGE_BONE_NAME, which is the bone that
		// the face and hair attach to.
		var children = aeGameObject.GetAllChildObjects(m_game_object).ToArray();

		// 頭のマージの場所
		var chara_head = AppArray.FindObjectByName<GameObject>(children, MARGE_BONE_NAME).transform;

		// 顔
		m_face_model.Initialize(m_face_data.PREFAB);

		// 顔対応
		AppAssetPrefabSetting.PrefabSetting(m_face_data.SETTING_TEXT, m_face_model.GetGameObject(), m_face_data.FACE_TEXTURES);

		// 頭
		m_hair_model.Initialize(m_hair_data.PREFAB);

		// 髪対応
		AppAssetPrefabSetting.PrefabSetting(m_hair_data.SETTING_TEXT, m_hair_model.GetGameObject());
		// Only the hair gets a second wet initialisation after its settings are applied; the face
		// and the shadow never take wetness here.
		m_hair_model.InitializeWetDraw();

		// 影
		m_shadow.Initialize(m_shadow_data.PREFAB);

		// 影対応
		AppAssetPrefabSetting.PrefabSetting(m_shadow_data.SETTING_TEXT, m_shadow.GetGameObject());

		// 顔、頭をマージする
		m_face_model.Marge(m_transform, chara_head, MARGE_BONE_NAME);
		// Marge moves the face's and the hair's own head bones under the body's head bone; the
		// shadow is only parented to the character root.
		m_hair_model.Marge(m_transform, chara_head, MARGE_BONE_NAME);

		// 影をマージする
		m_shadow.Marge(m_transform);

		// 顔コントローラーの取得
		SetFaceController();

		// 顔の挙動
		m_head_look = m_character_data.SetHeadLookData(m_game_object);

		// 胸の挙動
		m_character_data.SetSwingCollider(m_game_object);

		// FindObjectsOfType collects every active AppSwingJoint in the scene at build time, not
		// only this character's, and pause and resume act on that whole set.
		m_swing_joints = GameObject.FindObjectsOfType<AppSwingJoint>();

		// The centre takes its height from the spine bone and its x and z from the root. A spine
		// at (0.1, 1.0, 0) with the root at (2, 0, 3) gives (2, 1.0, 3).
		m_center_position = GetBone(HumanBodyBones.Spine).position;
		m_center_position.x = GetWorldPosition().x;
		m_center_position.z = GetWorldPosition().z;

		// 初期化
		Reset();

		// 濡れデータ描画
		SetWetData(wet_data);

		// 当たり判定場所初期化
		AppCharacterHitPlace.Clear();
	}

	//=========================================================================
	///@brief	キャラクターの再生成チェック
	//=========================================================================

	public bool IsCreate()
	{
		// True only from the end of a build callback until the next CreateCharacter call.
		return m_is_create_character;
	}

	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================
	
	public void WetCharacter(string tag, Vector3 pos)
	{
		// 頭に当たっている判定は髪の毛を外す
		if(tag == "Head")
			m_hair_model.WetDraw(tag);
		else
			WetDraw(tag, pos);
	}
	
	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================

	public void WetCharacter(string tag, Vector3 pos, float range)
	{
		// 頭に当たっている判定は髪の毛を外す
		if(tag == "Head")
			m_hair_model.WetDraw(tag);
		else
			WetDraw(tag, pos, range);
	}

	//=========================================================================
	///@brief	キャラクターを強制的に濡らす
	//=========================================================================

	public override void SetWetValue(float value)
	{
		base.SetWetValue(value);

		// The hair gets the same alpha as the body, where 1 is dry and 0 fully wet; the face model
		// is left unchanged.
		m_hair_model.SetWetValue(value);
	}

	//=========================================================================
	///@brief	テンポラリで濡れデータを保持
	//=========================================================================

	public void SaveTemporaryWetData()
	{
		// Stores the hair's and the body's wet state together, so LoadTemporaryWetData can restore
		// both after a rebuild.
		AppTemporaryWetData.SaveTemporaryWetData(m_hair_model, this);
	}
	
	//=========================================================================
	///@brief	テンポラリの濡れデータの取得
	//=========================================================================

	public bool LoadTemporaryWetData()
	{
		// Returns the helper's result.
		return AppTemporaryWetData.LoadTemporaryWetData(m_hair_model, this);
	}

	//=========================================================================
	///@brief	ヘッドルックをアクティブ化
	//=========================================================================

	public void SetHeadLookEnable(bool flag)
	{
		m_head_look.enabled = flag;
	}

	//=========================================================================
	///@brief	リアクション
	//=========================================================================

	public void PlayCharacterReaction(string reaction_body, string reaction_face)
	{
		// A null or empty face name leaves the current face animation playing.
		if(reaction_face != null && reaction_face.Length > 0)
		{
			PlayFaceAnimation(reaction_face);
		}

		// When the reaction ends, the face goes back to the remembered idling face, unless none is
		// set.
		PlayReaction(reaction_body, delegate(AppMotionController a)
			{
				// リアクション後は前回の顔のアニメーションに戻す
				if(m_old_face_name != string.Empty)
				{
					PlayFaceAnimation(m_old_face_name);
				}
			} );
	}

	//=========================================================================
	///@brief	リアクションから他のリアクションへ
	//=========================================================================
	
	public void PlayCharacterReaction(string reaction_body, string reaction_face, string idling_body, string idling_face)
	{
		// This variant switches the idling body motion after the reaction.
		PlayFaceAnimation(reaction_face);

		PlayReaction(reaction_body, idling_body, delegate(AppMotionController a)
			{
				// idling_face also becomes the remembered face, so later simple reactions return
				// to it.
				m_old_face_name = idling_face;

				// リアクション後は指定したアニメーション
				PlayFaceAnimation(idling_face);
			} );
	}

	//=========================================================================
	///@brief	設置物の設定
	//=========================================================================
	
	public void SetAttachment(eTimeZone time_zone, string name)
	{
		// A name made only of whitespace adds no attachment.
		if(name.Trim() == string.Empty)
			return;

		AppAttachmentHelper.SetAttachment(time_zone, name, m_game_object);
	}
	
	//=========================================================================
	///@brief	設置物解除
	//=========================================================================
	
	public void DeleteAttachment()
	{
		// Removes all attachments through the shared helper; this also runs on every Delete.
		AppAttachmentHelper.DeleteAllAttachment();
	}
	
	//=========================================================================
	///@brief	設置物解除
	//=========================================================================
	
	public void DeleteAttachment(string name)
	{
		AppAttachmentHelper.DeleteAttachment(name);
	}

	//=========================================================================
	///@brief	次の待機の時間を記録する
	//=========================================================================
	
	protected void SetNextIdleTime()
	{
		// 間隔をランダムで指定
		float time = aeRandom.Range(m_character_data.GetStatusData().MinIdleTime, m_character_data.GetStatusData().MaxIdleTime);

		// The deadline is the current time plus a random span between MinIdleTime and MaxIdleTime.
		// At time 100 with a range of 5 to 10, it falls between 105 and 110.
		m_next_wait_motion_time = aeTime.GetTime() + time;
	}

	//=========================================================================
	///@brief	次の瞬きの時間を記録する
	//=========================================================================
	
	protected void SetNextBlinkTime()
	{
		// 間隔をランダムで指定
		float time = aeRandom.Range(m_character_data.GetStatusData().MinBlinkTime, m_character_data.GetStatusData().MaxBlinkTime);

		// Uses the same scheme with MinBlinkTime and MaxBlinkTime.
		m_next_blink_time = aeTime.GetTime() + time;
	}

	//=========================================================================
	///@brief	待機のモーションを設定
	//=========================================================================
	
	public void SetWaitMotion(string motion, string face, AppMotionController.ReactionEnd callback = null)
	{
		// An empty motion name turns the idle wait motion off, because Execution checks it before
		// playing.
		m_wait_motion_name = motion;
		m_wait_face_name = face;
		m_wait_motion_end = callback;
	}

	//=========================================================================
	///@brief	ターゲットの設定
	//=========================================================================

	public virtual void SetLookTarget(Transform target)
	{
		// The head and the eyes follow the same transform.
		SetLookTarget(target, target);
	}

	//=========================================================================
	///@brief	ターゲットの設定
	//=========================================================================

	public void SetLookTarget(Transform head_target, Transform eye_target)
	{
		// m_head_look is assigned only during a build, so this needs a created character.
		m_head_look.lookTarget = head_target;
		SetEyeTarget(eye_target);
	}

	//=========================================================================
	///@brief	ターゲットの取得
	//=========================================================================
	
	public Transform GetLookTarget()
	{
		return m_head_look.lookTarget;
	}

	//=========================================================================
	///@brief	キャラクター全体のα値を設定
	//=========================================================================

	public void SetCharacterModelAlpha(float alpha)
	{
		// キャラクターへ不透明度の設定
		SetMaterialAlpha(alpha);

		// 頭に不透明度の設定
		m_hair_model.SetMaterialAlpha(alpha);

		// 顔に不透明度の設定
		m_face_model.SetMaterialAlpha(alpha);

		// 影に不透明度の設定
		m_shadow.SetMaterialAlpha(alpha);

		// 付加物のα値設定
		AppAttachmentHelper.SetAttachmentAlpha(alpha);
	}

	//=========================================================================
	///@brief	時間帯色の設定
	//=========================================================================

	public void SetTimeZone(eTimeZone time_zone)
	{
		// マテリアルの色
		if(m_body_data.TIMEZONE[time_zone])
		{
			// ボディ
			SetTimeZoneData(m_body_data.TIMEZONE[time_zone]);

			// 頭
			m_hair_model.SetTimeZoneData(m_body_data.TIMEZONE[time_zone]);

			// 顔
			m_face_model.SetTimeZoneData(m_body_data.TIMEZONE[time_zone]);

			// 付加物
			AppAttachmentHelper.SetTimeZone(time_zone);
		}
	}

	//=========================================================================
	///@brief	濡れデータ設定
	//=========================================================================

	public void SetWetData(string data_name)
	{
		// Looks the wet asset up by name in the character asset cache.
		SetWetData(AppCharacterAsset.GetWetData(data_name));
	}

	//=========================================================================
	///@brief	濡れデータ設定
	//=========================================================================
	
	public void SetWetData(AppCharacterWetSO data)
	{
		// クリア
		WetClear();

		// 髪
		m_hair_model.WetClear();

		// Both body and hair are cleared first, so a null asset leaves the character fully dry.
		if(data)
		{
			// 濡れ値
			for(int i = 0; i < data.Hair; i++)
			{
				// Each pass lowers every hair vertex alpha by that component's m_wet_scale. With a
				// scale of 0.25 and Hair of 2, alphas go from 1 to 0.5.
				m_hair_model.WetDraw();
			}

			for(int i = 0; i < data.Body.Count; i++)
			{
				// Every child whose name matches the entry gets its own draw, at the entry's local
				// position converted to world space by that child's transform.
				var children = aeGameObject.GetAllChildObjects(m_game_object).ToArray();

				for(int j = 0; j < children.Length; j++)
				{
					if(children[j].name == data.Body[i].ObjectName)
					{
						WetDraw(data.Body[i].Tag, children[j].transform.TransformPoint(data.Body[i].LocalPosition));
					}
				}
			}
		}
	}

	//=========================================================================
	///@brief	濡れ値の取得
	//=========================================================================
	
	public override float GetWetValue()
	{
		// The body and the hair are averaged with weights 0.8 and 0.2 and scaled to a percentage.
		// A body at 0.5 and hair at 1.0 give (0.4 + 0.2) × 100 = 60; since the alphas fall as the
		// model gets wet, a dry model reads 100.
		float value = 0.0f;
		value += base.GetWetValue() * BODY_WET_SCALE;

		value += m_hair_model.GetWetValue() * (1.0f - BODY_WET_SCALE);

		value *= 100.0f;

		return value;
	}

	//=========================================================================
	///@brief	ボーンの取得
	//=========================================================================

	public Transform GetBone(HumanBodyBones type)
	{
		// Bones come from the motion controller, so this needs a built model.
		return GetMotionController().GetBone(type);
	}

	//=========================================================================
	///@brief	キャラクターの中央位置を取得
	//=========================================================================

	public Vector3 GetCenterPosition()
	{
		return m_center_position;
	}

	//=========================================================================
	///@brief	キャラクターのデータを取得
	//=========================================================================
	
	public AppCharacterData GetCharacterData()
	{
		return m_character_data;
	}

	//=========================================================================
	///@brief	ポーズ時の開始時の状態
	//=========================================================================
	
	public override void PauseInitializeProcess()
	{
		for(int i = 0; i < m_swing_joints.Length; i++)
		{
			// Joints destroyed since the build are skipped by this null check.
			if(m_swing_joints[i])
				m_swing_joints[i].Pause();
		}

		PauseFaceAnimation();

		// The head look exists only after a build.
		if(m_head_look)
		{
			m_head_look.Pause();
		}

		base.PauseInitializeProcess();
	}

	//=========================================================================
	///@brief	ポーズ時の終了時の状態
	//=========================================================================
	
	public override void PauseTerminateProcess()
	{
		// Both deadlines restart on resume, so ones that passed during the pause do not fire at
		// once.
		SetNextIdleTime();
		SetNextBlinkTime();

		for(int i = 0; i < m_swing_joints.Length; i++)
		{
			if(m_swing_joints[i])
				m_swing_joints[i].Resume();
		}

		ResumeFaceAnimation();

		if(m_head_look)
		{
			m_head_look.Resume();
		}

		base.PauseTerminateProcess();
	}

	//=========================================================================
	///@brief	初期化
	//=========================================================================
	
	public virtual void Reset()
	{
		SetNextIdleTime();
		SetNextBlinkTime();

		// Wetness on the body and on the hair is cleared after the timers are restarted.
		ResetWet();
	}

	//=========================================================================
	///@brief	削除
	//=========================================================================
	
	public override void Delete()
	{
		// 付加物
		DeleteAttachment();

		// 頭
		m_hair_model.Delete();

		// 顔
		m_face_model.Delete();

		// 影
		m_shadow.Delete();

		// The parts are removed before the body's own base deletion.
		base.Delete();
	}

	//=========================================================================
	///@brief	解放
	//=========================================================================
	
	public override void Release()
	{
		// 削除
		Delete();

		// 解放
		base.Release();

		// Character data is released after the model, as the last step.
		m_character_data.Release();
	}

	//=========================================================================
	///@brief	初期化
	//=========================================================================
	
	public void ResetWet()
	{
		WetClear();
		m_hair_model.WetClear();
	}
}
