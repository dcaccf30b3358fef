/*
 * Serves enemy assets through a lazily created singleton that owns one AppEnemyAssetDownloader per
 * enemy name and builds enemy objects from them. Its own task load first fetches the base animator
 * controller and two master bundles. The motion master must be present before any download starts,
 * because each downloader is given the MotionData whose ID matches the enemy. StartDownLoad and
 * ChekDownLoad create downloaders on demand and pass their completion to CallWaitingCallbacks,
 * which also notifies callers that asked while a download was still running. CreateEnemy and
 * CreateAdvEnemy clone the loaded model and attach a copy of the UV control prefab under its LOD
 * child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aeUnityEngine;

/// <summary>
/// エネミーのアセットを管理するクラス
/// </summary>
public class AppEnemyAssetManager : aeObjectTask {
	
	/// <summary>
	/// Bit indices into m_flag; the task finishes once both master bundles have arrived.
	/// </summary>
	private enum eFlag
	{
		MotionMasterDownloaded,
        TutorialTitleDownloaded,
	}

    // UV制御オブジェクトのロードパス
    private const string ENEMY_UV_CONTROLLER_PATH = "3D/Enemy/UVAnimationLocator/E_MOD_1000";
    private const string ENEMY_EMOTION_OBJECT_NAME = "LOD";
    public const string UVTEXTURE_NAME = "_UVAnimeTex";
    public const string ENEMY_MOTION_MASTER_PATH = "Master/Motion/Enemy";
    public const string ENEMY_TUTORIAL_TITLE_MASTER_PATH = "Tutorial/Enemy/EnemyTutorialTitle";
    public const string MOTION_MASTER_NAME = "MotionMaster";
    
    private const string ENEMY_MOTION_CONTROLLER_PATH = "Dummy_Resources/Enemy/AnimationController/Motion/BaseController";

    public delegate void OnDownloadEndDelegate(string name);

    private static AppEnemyAssetManager m_instance;

    // ダウンロード済みのアセットバンドルリスト
    Dictionary<string, AppEnemyAssetDownloader> m_asset_bundle_cache = null;
    /// <summary>
    /// Holds one override controller per enemy name, built on the first CreateEnemy call and reused
    /// by later instances of that enemy.
    /// </summary>
    Dictionary<string, AnimatorOverrideController> m_controller_cache = null;
    // ダウンロード中に追加で要求されたコールバック
    Dictionary<string, OnDownloadEndDelegate> m_waiting_callbacks = new Dictionary<string, OnDownloadEndDelegate>();
    AppEnemyMotionMasterScriptable m_motion_master;
    AppEnemyTutorialDataScriptable m_tutorial_title_master;
    
    GameObject m_emotion_controller = null;
    /// <summary>
    /// This cell offset is given to every AppUVAnimation created here.
    /// </summary>
    private static Vector2 FACE_CELL = new Vector2(1, 2);
    
    RuntimeAnimatorController m_controller;
    public static int IDLING_MOTION_NO = 0;

    private aeFlag m_flag = null;

    public AppEnemyAssetManager(){      
        // Loaded once when the singleton is built; every created enemy gets a copy of this prefab
        // as its face UV controller.
        m_emotion_controller = aeResource.Load<GameObject>(ENEMY_UV_CONTROLLER_PATH);
        m_asset_bundle_cache = new Dictionary<string, AppEnemyAssetDownloader>();
        m_controller_cache = new Dictionary<string, AnimatorOverrideController>();

        // Registered as a task so that LoadInitializeProcess and LoadExecution run; the priority
        // equals the downloaders' value of 100.
        aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
        SetAutoDeleteFlg(false);

        m_flag = new aeFlag();
    }

    public override void LoadInitializeProcess()
    {
        base.LoadInitializeProcess();
      
        m_controller = aeResource.Load<RuntimeAnimatorController>(ENEMY_MOTION_CONTROLLER_PATH);
        // m_motion_master is set only in this callback, so StartDownLoad and ChekDownLoad need
        // this download to have finished first.
        AppAssetBundleManager.StartDownload(ENEMY_MOTION_MASTER_PATH + '/' + MOTION_MASTER_NAME, false, (AssetBundle asset_bundle) =>
        {
            m_motion_master = UnityEngine.Object.Instantiate(asset_bundle.mainAsset) as AppEnemyMotionMasterScriptable;
            m_flag.On((int)eFlag.MotionMasterDownloaded);
        });
        AppAssetBundleManager.StartDownload(ENEMY_TUTORIAL_TITLE_MASTER_PATH, false, (AssetBundle asset_bundle) =>
        {
            m_tutorial_title_master = UnityEngine.Object.Instantiate(asset_bundle.mainAsset) as AppEnemyTutorialDataScriptable;
            m_flag.On((int)eFlag.TutorialTitleDownloaded);
        });

    }

    public override void LoadExecution()
    {
        base.LoadExecution();

        // Both flags are set from the download callbacks, so completion is reached only after both
        // have fired.
        if (m_flag.IsOn((int)eFlag.MotionMasterDownloaded)&&m_flag.IsOn((int)eFlag.TutorialTitleDownloaded))
        {
            LoadCompleted();
        }
    }

    public override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static AppEnemyAssetManager GetInstance()
    {
        // Created on first use; the constructor registers the task, which then begins loading the
        // masters.
        if (m_instance == null)
        {
            m_instance = new AppEnemyAssetManager();
        }
        
        return m_instance;
    }

    /// <summary>
    /// エネミーのダウンロード開始
    /// </summary>
    public string StartDownLoad(string model_name, OnDownloadEndDelegate on_download_end)
    {

            string name = model_name;
            string rename = name.Replace("E", string.Empty).Replace("_MOD_", "_");
            string[] names = rename.Split('_');
            // Names must split into exactly two parts, e.g. "E12_MOD_3" gives "12" and "3";
            // anything else returns an empty string without starting a download.
            if (names.Length != 2)
            {
                return string.Empty;
            }

            Int32 id = 0;
            bool is_id = Int32.TryParse(names[0], out id);
            Int32 attribute_id = 0;
            bool is_back = Int32.TryParse(names[1], out attribute_id);

            if (is_id && is_back)
            {
                return StartDownLoad(id, attribute_id, on_download_end);
            }
            return string.Empty;

    }
    /// <summary>
    /// Returns the enemy name even while loading is still in progress. on_download_end fires at
    /// once if the downloader completes immediately or had already finished, and otherwise fires
    /// later with the loaded name.
    /// </summary>
    public string StartDownLoad(int id,int back_id, OnDownloadEndDelegate on_download_end)
    {

        string name = "E" + id + "_MOD_" + back_id;
        if (!m_asset_bundle_cache.ContainsKey(name))
        {
            // Array.Find takes the first entry whose ID equals id.
            AppEnemyMotionMasterScriptable.MotionData data = Array.Find(m_motion_master.MOTION_DATA_LIST, (AppEnemyMotionMasterScriptable.MotionData motion_data) =>
                {
                    return motion_data.ID == id;
                });
            // The wrapper forwards to the caller's delegate and then to anyone queued in
            // m_waiting_callbacks under the same name.
            AppEnemyAssetDownloader downloader = new AppEnemyAssetDownloader(id, back_id, data, (string loaded_name) =>
                {
                    if (on_download_end != null)
                    {
                        on_download_end(loaded_name);
                    }
                    CallWaitingCallbacks(name, loaded_name);
                });
            m_asset_bundle_cache.Add(name, downloader);

            // Immediate completion skips the polling path, so the delegate is called here
            // directly.
            if (downloader.DownLoadCheck())
            {
                if (on_download_end!=null)
                {
                    on_download_end(name);
                }
                return name;
            }
        }
        
        else if (!m_asset_bundle_cache[name].HasLoaded() && on_download_end != null)
        {
            // Delegates for an unfinished downloader are combined with +, so every caller for the
            // same name is notified when the download ends.
            m_waiting_callbacks[name] = m_waiting_callbacks.ContainsKey(name) ? m_waiting_callbacks[name] + on_download_end : on_download_end;
        }

       // A downloader that has already finished notifies the caller straight away.
       if (m_asset_bundle_cache[name].HasLoaded())
        {
            if (on_download_end != null)
            {
                on_download_end(name);
            }

        }

        return name;
    }

    /// <summary>
    /// エネミーを作成
    /// </summary>
    public GameObject CreateEnemy(string name)
    {
        // Returns null until the named downloader has finished; ChekDownLoad starts the download
        // if needed, so callers can retry.
        if (!ChekDownLoad(name)){
            return null;
        }

        // The resulting hierarchy is __AppEnemy > __AppEnemy_Motion > "<name>_Model", with the UV
        // controller copy named E_MOD_1000 under the model's LOD child. AppEnemyComponent finds
        // its parts by these names.
        GameObject parent = aeGameObject.Create("__AppEnemy"); // 見た目とUV制御オブジェクトの親
        GameObject model_parent = aeGameObject.Create("__AppEnemy_Motion");
        GameObject model_object = aeGameObject.Copy(m_asset_bundle_cache[name].GetPrefab()); // オリジナルアセットのクローン
        GameObject move_model_object = aeGameObject.Copy(m_emotion_controller); // UV制御オブジェクトのコピー

        // 無理やりコントローラーを差し替える
        Animator animator = aeGameObject.GetComponent<Animator>(model_object);
        // The override controller is built once per name from the shared base controller, then
        // assigned to every clone's Animator.
        if (!m_controller_cache.ContainsKey(name))
        {
            AnimatorOverrideController controller = m_asset_bundle_cache[name].CreateMotionController(m_controller);
            m_controller_cache.Add(name, controller);
        }
        animator.runtimeAnimatorController = m_controller_cache[name];
        
        // エネミーモデルのオブジェクト名を調整
        model_object.name = name + "_Model";

        // AnimationClipを取得
        Animation animation = aeGameObject.GetComponent<Animation>(move_model_object);
        // Animation コンポーネントを自身に追加
        if (animation == null)
        {
            animation = aeGameObject.AddComponent<Animation>(move_model_object);
        }
        // Face clips are added under their own names, which AppEnemyComponent.SetUVAnimationNames
        // later reads back.
        AnimationClip[] face_animations = m_asset_bundle_cache[name].GetFaceAnimationClip();
        for (int i = 0; i < face_animations.Length; i++)
        {
            animation.AddClip(face_animations[i], face_animations[i].name);
        }

        // UV制御オブジェクトのアセット名を調整
        move_model_object.name = "E_MOD_1000";

        // テクスチャ切り替えを行う部分を見つける
        GameObject uv_model_child = FindEmotionObject(model_object);

        // テクスチャ切り替えを行う部分を取得する
        Transform tex_child = move_model_object.transform.GetChild(0);

        // テクスチャ切り替えを行う部分に UV アニメーションコンポーネントを自身に追加
        AppUVAnimation appUVAnimation = aeGameObject.AddComponent<AppUVAnimation>(tex_child.gameObject);
        // The UV animation sits on the first child of the controller copy and drives the first
        // child of the model's LOD object.
        appUVAnimation.TARGET_OBJECT = uv_model_child.transform.GetChild(0).gameObject;
        appUVAnimation.OFFSET_CELL = FACE_CELL;

        // 各オブジェクトを親子構造化
        aeGameObject.AddChild(parent, model_parent);
        aeGameObject.AddChild(model_parent, model_object);
        aeGameObject.AddChild(uv_model_child, move_model_object);
        return parent;
    }

    /// <summary>
    /// Scans direct children only and returns the first whose name starts with "LOD", such as
    /// "LOD0". Names shorter than the prefix are skipped, and null is returned when none match.
    /// </summary>
    private GameObject FindEmotionObject(GameObject enemy_body)
    {
        Transform enemy_body_tr = enemy_body.transform;
        for (int i = 0; i < enemy_body_tr.childCount;i++)
        {
            Transform child_tr = enemy_body_tr.GetChild(i);
            if (child_tr.name.Length<ENEMY_EMOTION_OBJECT_NAME.Length)
            {
                continue;
            }
            string child_name = child_tr.name.Substring(0,ENEMY_EMOTION_OBJECT_NAME.Length);
            if (child_name.Equals(ENEMY_EMOTION_OBJECT_NAME))
            {
                return child_tr.gameObject;
            }
        }
        return null;
    }



    /// <summary>
    /// Builds the model without the motion wrapper or override controller. The added
    /// AppFaceAnimation is handed back through face_animation, with the UV animation set as its
    /// brow controller.
    /// </summary>
    public GameObject CreateAdvEnemy(string name, ref AppFaceAnimation face_animation){

        if (!ChekDownLoad(name))
        {
            return null;
        }

        GameObject model_object = aeGameObject.Copy(m_asset_bundle_cache[name].GetPrefab()); // オリジナルアセットのクローン
        GameObject move_model_object = aeGameObject.Copy(m_emotion_controller); // UV制御オブジェクトのコピー

        Animation animation = aeGameObject.GetComponent<Animation>(move_model_object);
        // Animation コンポーネントを自身に追加
        if (animation == null)
        {
            animation = aeGameObject.AddComponent<Animation>(move_model_object);
        }

        face_animation = aeGameObject.AddComponent<AppFaceAnimation>(move_model_object);
        

        // UV制御オブジェクトのアセット名を調整
        move_model_object.name = "E_MOD_1000";

        // テクスチャ切り替えを行う部分を見つける
        GameObject uv_model_child = FindEmotionObject(model_object);

        // テクスチャ切り替えを行う部分を取得する
        Transform tex_child = move_model_object.transform.GetChild(0);

        // テクスチャ切り替えを行う部分に UV アニメーションコンポーネントを自身に追加
        AppUVAnimation app_uv_animation = aeGameObject.AddComponent<AppUVAnimation>(tex_child.gameObject);
        app_uv_animation.TARGET_OBJECT = uv_model_child.transform.GetChild(0).gameObject;
        app_uv_animation.OFFSET_CELL = FACE_CELL;

        face_animation.FACE_CONTROLLER.brow = app_uv_animation;

        // The brow texture array holds one entry, the _UVAnimeTex texture of the target's
        // material.
        face_animation.FACE_TEXTURE.brow = new Texture2D[1];
        face_animation.FACE_TEXTURE.brow[0] = app_uv_animation.TARGET_OBJECT
            .renderer.material.GetTexture(UVTEXTURE_NAME) as Texture2D;

        // 各オブジェクトを親子構造化
        aeGameObject.AddChild(uv_model_child, move_model_object);
        return model_object;
    }

    /// <summary>
    /// ダウンロード完了を確認
    /// </summary>
    public bool ChekDownLoad(string name)
    {
        // An unknown name starts its download here through the name-parsing constructor;
        // Int32.Parse throws when the first part, after the 'E's are removed, is not a number.
        if (!m_asset_bundle_cache.ContainsKey(name))
        {
            string rename = name.Replace("E", string.Empty).Replace("_MOD_", "_");
            string[] names = rename.Split('_');

            int id = Int32.Parse(names[0]);

            AppEnemyMotionMasterScriptable.MotionData data = Array.Find(m_motion_master.MOTION_DATA_LIST, (AppEnemyMotionMasterScriptable.MotionData motion_data) =>
            {
                return motion_data.ID == id;
            });

            // This path reports completion only to callers queued in m_waiting_callbacks.
            AppEnemyAssetDownloader downloader = new AppEnemyAssetDownloader(name, data, (string loaded_name) =>
            {
                CallWaitingCallbacks(name, loaded_name);
            });
            m_asset_bundle_cache.Add(name, downloader);

            // The return value is ignored; the HasLoaded check below gives the result whether
            // completion was immediate or is still pending.
            downloader.DownLoadCheck();
        }

        if (!m_asset_bundle_cache[name].HasLoaded())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The entry is removed before it is invoked, so each queued delegate runs once.
    /// </summary>
    private void CallWaitingCallbacks(string key, string loaded_name)
    {
        OnDownloadEndDelegate waiting;
        if (m_waiting_callbacks.TryGetValue(key, out waiting))
        {
            m_waiting_callbacks.Remove(key);
            waiting(loaded_name);
        }
    }

    /// <summary>
    /// A linear search of the tutorial master; an unknown ID returns an empty string.
    /// </summary>
    public string GetEnemyTutorialTiltle(int enemy_id)
    {
        for (int i = 0; i < m_tutorial_title_master.TUTORIAL_DATA_LIST.Length;i++)
        {
            if (m_tutorial_title_master.TUTORIAL_DATA_LIST[i].ID == enemy_id)
            {
                return m_tutorial_title_master.TUTORIAL_DATA_LIST[i].TITLE_TEXT;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Unregisters every downloader from the task manager, drops pending callbacks and destroys the
    /// cached override controllers, so the next request for any name starts a fresh download.
    /// </summary>
    public void ReleaseAssets(){
        if (m_asset_bundle_cache != null)
        {
            foreach(string key in m_asset_bundle_cache.Keys)
            {
                m_asset_bundle_cache[key].UnRegistFromManager();
            }
            m_asset_bundle_cache.Clear();
        }
        m_waiting_callbacks.Clear();

        if (m_controller_cache != null)
        {
            foreach(string key in m_controller_cache.Keys)
            {
                UnityEngine.Object.Destroy(m_controller_cache[key]);
            }
            m_controller_cache.Clear();
        }
    }

}
