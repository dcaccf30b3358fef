/*
 * Loads one enemy's model and its body and face motion clips from asset bundles, under a name of
 * the form E<id>_MOD_<attribute>. The owner constructs it, which registers it as a task, then
 * calls DownLoadCheck once to start every download. If all parts are already present it finishes
 * there. Otherwise LoadExecution keeps calling DownloadStatusCheck until the model has arrived and
 * every clip bundle reports Success. On completion the end delegate receives the name, and the
 * loaded clips feed CreateMotionController and GetFaceAnimationClip, while m_flag records which of
 * the three parts are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// エネミーアセットを非同期で読み込みを行うクラス
/// レイジーローディング
/// </summary>
public class AppEnemyAssetDownloader : aeObjectTask {
    
    /// <summary>
    /// Each member is a bit index into m_flag, and all three must be on before the asset counts as
    /// loaded.
    /// </summary>
    private enum eFlag {
        ModelDownloaded,
        BodyMotionDownloaded,
        FaceMotionDownloaded
	}
    
    // ダウンロード優先度
    private const int TASK_PRIORITY = 100;

    private const string ENEMY_ASSET_BUNDLE_PATH = "Model/Enemy/";
    private const string ENEMY_BODY_ANIMATION_PATH = "AnimationClip/Body/Enemy/";
    private const string ENEMY_FACE_ANIMATION_PATH = "AnimationClip/Face/Enemy/";
    private const string ENEMY_MOTION_CONTROLLER_PATH = "Dummy_Resources/3D/Enemy/AnimetionController/Motion/BaseController";

    // プレハブ
    private GameObject m_model = null;
    private int m_id;
    private int m_attribute_id;
    private string m_name;
    private AppEnemyMotionMasterScriptable.MotionData m_motion_data;

    /// <summary>
    /// LoadExecution calls this with m_name when polling finishes; when DownLoadCheck completes at
    /// once it is not called, and the caller handles notification.
    /// </summary>
    private AppEnemyAssetManager.OnDownloadEndDelegate m_on_download_end;

    // モーションクリップ
    private Dictionary<int, AnimationClip> m_face_motion_cache;
    private Dictionary<int, AnimationClip> m_body_motion_cache;

    private aeFlag m_flag = null;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppEnemyAssetDownloader(int id, int attribute_id, AppEnemyMotionMasterScriptable.MotionData motion_data, AppEnemyAssetManager.OnDownloadEndDelegate on_download_end)
    {
        Create(id, attribute_id, motion_data, on_download_end);
    }

    public AppEnemyAssetDownloader(string model_name, AppEnemyMotionMasterScriptable.MotionData motion_data, AppEnemyAssetManager.OnDownloadEndDelegate on_download_end)
    {
        // Example: "E12_MOD_3" loses every 'E' to give "12_MOD_3", then "_MOD_" becomes "_", so
        // splitting yields "12" and "3".
        string rename = model_name.Replace("E", string.Empty).Replace("_MOD_", "_");
        string[] names = rename.Split('_');

        int id = 0;
        bool is_id = int.TryParse(names[0], out id);
        int attribute_id = 0;
        bool is_back = int.TryParse(names[1], out attribute_id);

        // Create runs only when both parts parse as integers.
        if (is_id && is_back)
        {
            Create(id, attribute_id, motion_data, on_download_end);
        }
    }

    private void Create(int id, int attribute_id, AppEnemyMotionMasterScriptable.MotionData motion_data, AppEnemyAssetManager.OnDownloadEndDelegate on_download_end)
    {
        // Rebuilds the name from the numbers, e.g. id 12 and attribute 3 give "E12_MOD_3", which
        // is the key used for bundle paths and callbacks.
        m_name = "E" + id + "_MOD_" + attribute_id;
        m_id = id;
        m_face_motion_cache = new Dictionary<int, AnimationClip>();
        m_body_motion_cache = new Dictionary<int, AnimationClip>();
        m_attribute_id = attribute_id;
        m_on_download_end = on_download_end;
        m_motion_data = motion_data;

        // Registration with the task manager is what lets LoadExecution run; auto deletion is
        // switched off for this task.
        aeObjectTaskManager.GetInstance().RegistTask(this, TASK_PRIORITY, true);
        SetAutoDeleteFlg(false);

        // フラグ初期化
        m_flag = new aeFlag();
    }
    
    /// <summary>
    /// ダウンロード開始
    /// </summary>
    public bool DownLoadCheck()
    {
        // 見てくれのアセットのダウンロードを開始
        AssetBundle bundle = AppAssetBundleManager.GetAssetBundle(ENEMY_ASSET_BUNDLE_PATH + m_name);
        // A bundle that AppAssetBundleManager already holds is used at once; otherwise the model
        // flag is set inside the download callback.
        if (bundle == null)
        {
            AppModelAsset.DownloadAndCacheModel(eModelAssetType.Enemy, m_name, (AssetBundle bundle_) =>
            {
                m_model = bundle_.mainAsset as GameObject;
                m_flag.On((int)eFlag.ModelDownloaded);
            });
        }
        else
        {
            m_model = bundle.mainAsset as GameObject;
            m_flag.On((int)eFlag.ModelDownloaded);
        }
        // A null or empty ID list sets that part's flag straight away, so an enemy with no motions
        // waits only on its model.
        if (m_motion_data.MOTION_ID_LIST!=null&&m_motion_data.MOTION_ID_LIST.Length>0)
        {
            for (int i = 0; i < m_motion_data.MOTION_ID_LIST.Length; i++)
            {
                int idx = m_motion_data.MOTION_ID_LIST[i];
                // Dictionary.Add throws on a repeated key, so each list must hold distinct IDs and
                // DownLoadCheck must run only once per instance; the slot starts null and
                // DownloadStatusCheck fills it.
                m_body_motion_cache.Add(idx, null);
                string anim_name = "E" + m_id + "_MOT_" + idx;
                // Started with no callback; completion is found by polling GetDownloadStatus in
                // DownloadStatusCheck.
                AppAssetBundleManager.StartDownloadAndCache(ENEMY_BODY_ANIMATION_PATH + anim_name, null);
            }
        }
        else
        {
            m_flag.On((int)eFlag.BodyMotionDownloaded);
        }
        if (m_motion_data.FACE_ID_LIST != null && m_motion_data.FACE_ID_LIST.Length>0)
        {
            for (int i = 0; i < m_motion_data.FACE_ID_LIST.Length; i++)
            {
                int idx = m_motion_data.FACE_ID_LIST[i];
                m_face_motion_cache.Add(idx, null);
                // Face clips use the body clip name plus "_FACE", e.g. id 12 and motion 5 give
                // "E12_MOT_5_FACE".
                string face_anim_name = "E" + m_id + "_MOT_" + idx + "_FACE";
                AppAssetBundleManager.StartDownloadAndCache(ENEMY_FACE_ANIMATION_PATH + face_anim_name, null);
            }
        }
        else
        {
            m_flag.On((int)eFlag.FaceMotionDownloaded);
        }
        // For non-empty lists the clip flags are set only by DownloadStatusCheck, so completing
        // here needs empty lists and a model that is already available.
        if (m_flag.IsOn((int)eFlag.FaceMotionDownloaded) && m_flag.IsOn((int)eFlag.BodyMotionDownloaded) && m_flag.IsOn((int)eFlag.ModelDownloaded))
        {
            LoadCompleted();
            return true;
        }

        return false; //まだ終わってない
    }

    /// <summary>
    /// Checks the parts in the order model, face, body, and returns false at the first clip whose
    /// bundle is not yet Success. A part's flag is set only after all its clips are in.
    /// </summary>
    private bool DownloadStatusCheck()
    {
        // 見てくれのアセットがまだ来ていない（キャッシュからの取得は後のフレームで来る）
        if (!m_flag.IsOn((int)eFlag.ModelDownloaded))
        {
            return false;
        }

        if (!m_flag.IsOn((int)eFlag.FaceMotionDownloaded))
        {
            for (int i = 0; i < m_motion_data.FACE_ID_LIST.Length; i++)
            {
                int idx = m_motion_data.FACE_ID_LIST[i];
                string face_anim_name = "E" + m_id + "_MOT_" + idx + "_FACE";
                if (AppAssetBundleManager.GetDownloadStatus(ENEMY_FACE_ANIMATION_PATH + face_anim_name) != AppAssetBundleLoader.eDownloadState.Success)
                {
                    return false;
                }
                // The null check skips clips that an earlier, interrupted pass already extracted,
                // so partial progress carries over between calls.
                if (m_face_motion_cache[idx] == null)
                {
                    AssetBundle bundle_face = AppAssetBundleManager.GetAssetBundle(ENEMY_FACE_ANIMATION_PATH + face_anim_name);
                    m_face_motion_cache[idx] = bundle_face.mainAsset as AnimationClip;
                }
            }

            m_flag.On((int)eFlag.FaceMotionDownloaded);
        }

        if (!m_flag.IsOn((int)eFlag.BodyMotionDownloaded))
        {
            for (int i = 0; i < m_motion_data.MOTION_ID_LIST.Length; i++)
            {
                int idx = m_motion_data.MOTION_ID_LIST[i];
                string anim_name = "E" + m_id + "_MOT_" + idx;
                if (AppAssetBundleManager.GetDownloadStatus(ENEMY_BODY_ANIMATION_PATH + anim_name) != AppAssetBundleLoader.eDownloadState.Success)
                {
                    return false;
                }
                if (m_body_motion_cache[idx] == null)
                {
                    AssetBundle bundle_body = AppAssetBundleManager.GetAssetBundle(ENEMY_BODY_ANIMATION_PATH + anim_name);
                    m_body_motion_cache[idx] = bundle_body.mainAsset as AnimationClip;
                }

            }
            m_flag.On((int)eFlag.BodyMotionDownloaded);
        }

        return true;
    }

    
    
    /// <summary>
    /// The end delegate fires before LoadCompleted, and nothing happens on a call while any part is
    /// still outstanding.
    /// </summary>
    public override void LoadExecution()
    {
        base.LoadExecution();

        // ダウンロードの状態をチェック
        if (DownloadStatusCheck())
        {
            if (m_on_download_end!=null)
            {
                m_on_download_end(m_name);
            }

            LoadCompleted();
        }
    }

    /// <summary>
    /// プレハブを取得
    /// </summary>
    public GameObject GetPrefab()
    {
        return m_model;
    }

    public string GetName()
    {
        return m_name;
    }

    /// <summary>
    /// ダウンロードしたデータを解放
    /// </summary>
   public override void Release()
   {
        base.Release();

        // Both caches are set to null here, so GetFaceAnimationClip and CreateMotionController
        // cannot be called after Release.
        if (m_face_motion_cache != null)
        {
            m_face_motion_cache.Clear();
            m_face_motion_cache = null;
        }
        if (m_body_motion_cache != null)
        {
            m_body_motion_cache.Clear();
            m_body_motion_cache = null;
        }

        m_model = null;
   }

    public int GetID()
    {
        return m_id;
    }

    public int GetAttributeID()
    {
        return m_attribute_id;
    }

    /// <summary>
    /// Returns clips in the dictionary's enumeration order; entries are non-null only once the face
    /// part has finished.
    /// </summary>
    public AnimationClip[] GetFaceAnimationClip()
    {
        List<AnimationClip> face_animation = new List<AnimationClip>();

        foreach (int key in m_face_motion_cache.Keys)
        {
            face_animation.Add(m_face_motion_cache[key]);
        }

        return face_animation.ToArray();
    }

    public AnimatorOverrideController CreateMotionController(RuntimeAnimatorController controller)
    {
        AnimatorOverrideController new_controller = new AnimatorOverrideController();
        new_controller.runtimeAnimatorController = controller;
        // For enemy id 1 the override controller keeps every clip of the base controller.
        if (m_id == 1)
        {
            return new_controller;
        }
        foreach (AnimationClipPair pair in new_controller.clips)
        {
            // The clip ID is the last underscore-separated part of the base clip's name, so
            // "Base_MOT_7" maps to 7. A non-numeric tail leaves 0, and clips whose ID has no body
            // motion keep the base clip.
            string[] texts = pair.originalClip.name.Split('_');
            int clip_id = 0;
            int.TryParse(texts[texts.Length - 1],out clip_id);
            if (m_body_motion_cache.ContainsKey(clip_id))
            {
                new_controller[pair.originalClip] = m_body_motion_cache[clip_id];
            }

        }

        return new_controller;
    }
}
