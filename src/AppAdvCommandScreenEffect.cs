/*
 * Plays named screen effects in front of the adventure screen-effect camera for the SCREEN_EFFECT
 * command family. CommandExecution resolves each effect's file name, using the first file
 * remembered for that name when a command omits it, then starts a single, count-limited or timed
 * effect or stops one. EffectCommand replaces any live effect of the same name and positions the
 * new one relative to the camera. It also hands AppAdvEffectObject a delegate that registers the
 * asset when invoked. The name cache, effect table, OnEffectEnd and DeleteEffect are inherited
 * from AppAdvCommandEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace nortaRel
{
    /// <summary>
    /// スクリーンエフェクトのコマンドクラス
    /// </summary>
    public class AppAdvCommandScreenEffect : AppAdvCommandEffect
    {
        /// <summary> カメラから見て、エフェクトを置く座標 </summary>
        private static readonly Vector3 PUT_OFFSET = new Vector3(0f, 0f, 2f);
        /// <summary> カメラから見て、エフェクトを置く角度 </summary>
        private static readonly Vector3 PUT_ANGLE = new Vector3(0f, 180f, 0f);

        /// <summary>
        /// Shared instance, created by GetInstance and cleared by DeleteInstance.
        /// </summary>
        private static AppAdvCommandScreenEffect m_instance = null;
        /// <summary>
        /// Captured once in the constructor. The camera object must therefore exist when the
        /// instance is first created, because EffectCommand reads its transform.
        /// </summary>
        private GameObject m_camera_object = null;

        /// <summary> コンストラクタ </summary>
        public AppAdvCommandScreenEffect()
        {
            m_camera_object = AppAdvScreenEffectCamera.GetCameraObject();
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns> インスタンス</returns>
        public static AppAdvCommandScreenEffect GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandScreenEffect();
            }
            return m_instance;
        }

        /// <summary>
        /// インスタンス開放
        /// </summary>
        public static void DeleteInstance()
        {
            if (m_instance != null)
            {
                m_instance.Release();
                m_instance = null;
            }
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="data">コマンドのパラメータ</param>
        /// <param name="command_type">コマンドタイプ</param>
        /// <param name="call_back">コマンド終了時に実行するデリゲート</param>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, AppAdvCommandBase.OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            string file_name = GetFileName(data);

            // Only the first file name seen for a name is cached, even if it is null. Later
            // commands with a different file use their own file but do not update the cache.
            if (!m_effect_name_cache.ContainsKey(name))
            {
                m_effect_name_cache.Add(name, file_name);
            }

            // Example: SCREEN_EFFECT with name a and file x caches x, and a later SCREEN_EFFECT
            // with only name a plays x.
            if (file_name == null && m_effect_name_cache.ContainsKey(name))
            {
                file_name = m_effect_name_cache[name];
            }

            Vector3 position = GetPosition(data);
            // A scale of 0 is replaced by 1, so the effect is never registered at zero size.
            float scale = GetFloatValue(data, "scale");
            if (scale == 0f)
            {
                scale = 1f;
            }

            switch (command_type)
            {
                case "SCREEN_EFFECT":
                    {
                        EffectCommand(name, file_name, 1, call_back, position, scale);
                    }
                    break;
                case "SCREEN_EFFECT_COUNT":
                    {
                        int count = GetCount(data);
                        // The count key is removed from the caller's data dictionary after it has
                        // been read.
                        data.Remove("count");
                        EffectCommand(name, file_name, count, call_back, position, scale);
                    }
                    break;
                case "SCREEN_EFFECT_TIME":
                    {
                        EffectCommand(name, file_name, 1, call_back, position, scale);
                        // The time value is divided by 1000, so 1500 becomes a 1.5-second lifetime
                        // before DeleteOnTime removes the effect.
                        float time = GetTime(data) / 1000f;
                        aeCoroutine.Execution(DeleteOnTime(name, time, call_back));
                    }
                    break;
                case "SCREEN_EFFECT_STOP":
                    {
                        DeleteEffect(name);
                        // STOP deletes the named effect and completes immediately.
                        call_back();
                    }
                    break;
            }
        }

        /// <summary>
        /// エフェクト発生コマンド
        /// </summary>
        /// <param name="name"> エフェクトの名前</param>
        /// <param name="file_name"> エフェクトファイル名</param>
        /// <param name="effect_count"> 発生回数</param>
        /// <param name="call_back"> コールバック</param>
        protected void EffectCommand(string name, string file_name, int effect_count, OnCommandExecutionEnded call_back, Vector3 position, float scale)
        {
            // 同じ名前のエフェクトは殺しておく
            DeleteEffect(name);

            // The given position is relative to the camera. For example, (1,0,0) with the camera
            // at (0,1,-10) gives (1,1,-10), and PUT_OFFSET then adds 2 on z to give (1,1,-8) at
            // registration.
            position += m_camera_object.transform.position;

            // The lambda captures the file name, position and scale. The asset is registered only
            // when the effect object invokes this delegate, and the asset's end callback is passed
            // through as ef_call_back.
            AppAdvEffectObject.StartEffectDelegate start_delegate = new AppAdvEffectObject.StartEffectDelegate(
                (AppAssetEffectObject.CallBack ef_call_back) => {
                    return AppAssetEffectManager.Regist(file_name, PUT_OFFSET + position, PUT_ANGLE, Vector3.one * scale, ef_call_back);
                }
                );
            AppAdvEffectObject effect = new AppAdvEffectObject(name, effect_count, OnEffectEnd, call_back, start_delegate);

            effect.Start();
            // Inserts or replaces the entry, so the table always points at the newest effect for
            // the name.
            if (!m_effect_table.ContainsKey(name))
            {
                m_effect_table.Add(name, effect);
            }
            else
            {
                m_effect_table[name] = effect;
            }
        }

        protected IEnumerator DeleteOnTime(string name, float time, OnCommandExecutionEnded call_back)
        {
            // WaitForSeconds counts Unity's scaled time, so changing the time scale stretches the
            // effect's lifetime.
            yield return new WaitForSeconds(time);
            DeleteEffect(name);
            if (call_back != null)
            {
                call_back();
            }
        }

        public override void Release()
        {
            // Drops the camera reference before the base class releases the effects.
            m_camera_object = null;
            base.Release();
        }
    }
}
