/*
 * Builds a character model for scenario scenes asynchronously and adds random eye blinks on every
 * frame. CreateAdvModel clears m_is_create_animation_model and starts one of two coroutines. For
 * enemies, it waits on the enemy asset manager, builds the object and sets up an idle-motion
 * controller. For other types, it downloads the model asset and creates a face animation model.
 * Either path sets the flag to true only once the model is ready. SetTimeZone has an effect only
 * on the non-enemy path, because m_model_data is assigned only there.
 */
using UnityEngine;
using System.Collections;


namespace nortaRel
{
    /// <summary>
    /// AdvのModel制御
    /// </summary>
    public class AppAdvModel : AppTimeZoneModel
    {
        /// <summary>
        /// Seconds left until the next blink. The first blink comes after 3 seconds.
        /// </summary>
        private float m_blink_time = 3.0f;


        private AppModelAssetData m_model_data;


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvModel() : base()
        {

        }

        /// <summary>
        /// Advモデルの生成.
        /// </summary>
        public void CreateAdvModel(string name, eModelAssetType model_type)
        {
            m_is_create_animation_model = false;

            m_modeltype = model_type.ToString();

            if (model_type == eModelAssetType.Enemy) {
                aeCoroutine.Execution(WaitForDownloadControllerOnCreate(name));
            } else {
                aeCoroutine.Execution(CallCreateAdvModel(name, model_type));
            }
        }

        private IEnumerator WaitForDownloadControllerOnCreate(string name)
        {
            // Waits first for the enemy asset manager to finish loading, then for this named asset
            // to be downloaded, before creating anything.
            while (!AppEnemyAssetManager.GetInstance().HasLoaded())
            {
                yield return null;
            }

            while (!AppEnemyAssetManager.GetInstance().ChekDownLoad(name))
            {
                yield return null;
            }

            GameObject gameObject = AppEnemyAssetManager.GetInstance().CreateAdvEnemy(name, ref m_face_controller);
            Create(gameObject);
            AppAssetPrefabSetting.ResetShader(GetGameObject());

            // The idle clip name is built from the part before the first underscore. For a name
            // like "abc_01" it becomes "abc_MOT_" followed by IDLING_MOTION_NO.
            string[] strs = name.Split('_');

            long idling_id = AppAnimationAsset.DownloadAndCacheAnimation(eAnimationAssetType.Body, "Enemy", strs[0] + "_MOT_" + AppEnemyAssetManager.IDLING_MOTION_NO);

            // Only a Success state ends the wait. Any other state keeps the coroutine yielding.
            while (AppAssetBundleLoader.GetDownloadState(idling_id) != AppAssetBundleLoader.eDownloadState.Success) {
                yield return null;
            }

            AnimationClip clip = AppAnimationAsset.GetAnimation(eAnimationAssetType.Body, "Enemy", strs[0] + "_MOT_" + AppEnemyAssetManager.IDLING_MOTION_NO);
            RuntimeAnimatorController controller = aeResource.Load<RuntimeAnimatorController>("MotionController/GenericController");

            // The motion controller drives the Animator on the created object, using the idle clip
            // and the generic controller.
            m_motion_controller = new AppMotionController(aeGameObject.GetComponent<Animator>(m_game_object), clip, controller);

            m_is_create_animation_model = true;
        }

        private IEnumerator CallCreateAdvModel(string name, eModelAssetType model_type)
        {
            long download_id = AppModelAsset.DownloadAndCacheModel(model_type, name);

            while (AppAssetBundleLoader.GetDownloadState(download_id) != AppAssetBundleLoader.eDownloadState.Success)
            {
                yield return null;
            }

            m_model_data = AppModelAsset.GetModel(model_type, name);

            // The ready flag is set inside the creation callback, after the prefab settings and
            // face controller are applied, so callers never see a half-configured model as ready.
            CreateFaceAnimationModel(m_model_data.PREFAB, model_type.ToString(), m_model_data.DEFAULT_IDLING, (AppAnimationModel instance) =>
            {
                AppAssetPrefabSetting.PrefabSetting(m_model_data.SETTING_TEXT, GetGameObject(), m_model_data.FACE_TEXTURES);
                SetFaceController();
                m_is_create_animation_model = true;

            });
        }

        /// <summary>
        /// TimeZoneのデータを渡して、TimeZoneを変更する
        /// </summary>
        public void SetTimeZone(eTimeZone time_zone)
        {
            // Before the download finishes, or for enemy models, there is no model data and the
            // request is ignored.
            if (m_model_data == null) {
                return;
            }

            AppMaterialColorsSO material_color = m_model_data.TIMEZONE[time_zone];
            // Uses Unity's object truth test, so a missing or destroyed colour asset is skipped.
            if (!material_color) {
                return;
            }
            SetTimeZoneData(material_color);
        }

        /// <summary>
        /// 実行.
        /// </summary>
        public override void Execution()
        {
            base.Execution();

            if (m_blink_time <= 0.0f) {
                // The integer overload excludes the maximum, so the next wait is 5, 6 or 7
                // seconds.
                m_blink_time = Random.Range(5, 8);

                // The integer overload gives 0 to 99. Values 51 to 99 (49 in 100) blink once, and
                // 0 to 50 (51 in 100) blink twice.
                float rand = Random.Range(0, 100);
                if (rand > 50.0f) {
                    //1回瞬き
                    EyeBlinkOnce();
                } else {
                    //2回瞬き
                    EyeBlinkTwice();
                }
            }
            // The countdown runs after the check, so the blink fires on the first frame after the
            // timer reaches zero or below.
            m_blink_time -= aeUnityEngine.aeTime.GetDeltaTime();
        }
    }
}
