/*
 * Runs adventure-script model commands: "MODEL" downloads, builds and places a model, "MODEL_POS"
 * moves it, and "MODEL_ETC" fades it in or out, deletes it, or plays motions, actions and idles.
 * All of these commands share a table of models keyed by the script's name, so a MODEL command has
 * to finish before later commands can find that name. Fades run as coroutines stored per model
 * name, and a new fade aborts the one already running. A MOTION command can leave a pending face
 * animation that a later ACTION or IDLING command plays when it names no face of its own. Handlers
 * report completion through the callback, which lets the script go on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using aeUnityEngine;

namespace nortaRel
{
    /// <summary>
    /// アドベンチャーモデル専用のマネージャクラス
    /// </summary>
    public class AppAdvCommandModel : AppAdvCommandBase
    {
        /// <summary>
        /// Shared instance, created lazily by GetInstance and set back to null by Release.
        /// </summary>
        private static AppAdvCommandModel m_instance = null;

        /// <summary>
        /// Models keyed by script name. LoadModel adds entries, and only a DELETE fade-out that
        /// runs to its end removes one; the other commands look up their target here.
        /// </summary>
        private Dictionary<string, AppAdvModel> m_model_table = new Dictionary<string, AppAdvModel>();
        /// <summary>
        /// Latest fade coroutine for each model name, kept so that a new DELETE, HIDDEN or ACTIVE
        /// can abort a fade that is still running on the same model.
        /// </summary>
        private Dictionary<string, aeCoroutine> m_fade_coroutine = new Dictionary<string, aeCoroutine>();

        /// <summary>
        /// Pending face animation for each model name, stored by MOTION. ACTION and IDLING play it
        /// when they get no face value, then reset it to empty.
        /// </summary>
        private Dictionary<string, string> m_next_face_idling = new Dictionary<string, string>();

        public AppAdvCommandModel()
        {
            
        }

        /// <summary>
        /// Returns the shared instance, building it on the first call.
        /// </summary>
        public static AppAdvCommandModel GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandModel();
            }
            return m_instance;
        }

        /// <summary>
        /// Release already clears m_instance, so the next GetInstance call builds a fresh object
        /// with new tables.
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
        /// Dispatches on the command type. A type not listed here does nothing and never invokes
        /// end_delegate.
        /// </summary>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            switch (command_type)
            {
                case "MODEL":
                    CreateModel(data, end_delegate);
                    break;
                case "MODEL_POS":
                    CommandModelPosExecution(data, end_delegate);
                    break;
                case "MODEL_ETC":
                    CommandModelEtcExecution(data, end_delegate);
                    break;
            }
        }

        /// <summary>
        /// Loading must wait across frames, so it runs as a coroutine and this method returns at
        /// once; the callback fires when LoadModel ends.
        /// </summary>
        private void CreateModel(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            aeCoroutine.Execution(LoadModel(data, call_back));
        }

        private IEnumerator LoadModel(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // A missing file name or model name ends the coroutine early with the callback, so the
            // script is not left waiting.
            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Log("Model file_name not found");
                CallBack(call_back);
                yield break;
            }

            string model_name = GetName(data);
            if (model_name == null)
            {
                aeDebug.Log("Model name not found");
                CallBack(call_back);
                yield break;
            }

            eModelAssetType model_type = GetModelType(data);

            Vector3 pos = GetPosition(data);
            Vector3 rot = GetRotation(data);

            // Starts the download, then polls once per frame until the state is Success or
            // Failure; either way the code goes on to look the model up.
            AppModelAsset.DownloadAndCacheModel(model_type, file_name, null);
            while (AppModelAsset.GetDownloadState(model_type, file_name) != AppAssetBundleLoader.eDownloadState.Success
                && AppModelAsset.GetDownloadState(model_type, file_name) != AppAssetBundleLoader.eDownloadState.Failure)
            {
                yield return null;
            }
            AppModelAssetData model_data = AppModelAsset.GetModel(model_type, file_name);

            if (model_data == null)
            {
                aeDebug.Log("Model not found :" + model_type + "/" + file_name);
                CallBack(call_back);
                yield break;
            }

            // Waits frame by frame until IsCreateFaceAnimationModel reports true, before the model
            // is placed.
            AppAdvModel model = new AppAdvModel();
            model.CreateAdvModel(file_name, model_type);
            while (true)
            {
                if (model.IsCreateFaceAnimationModel()) break;
                yield return 0;
            }

            // Enemy assets are scaled to 0.25 on every axis.
            if (model_type == eModelAssetType.Enemy)
            {
                model.SetLocalScale(new Vector3(0.25f, 0.25f, 0.25f));
            }

            model.SetWorldPosition(pos);
            model.SetWorldEulerAngles(rot);
            // Applies the time zone current at load time; OnTimeZoneCalled pushes later changes to
            // every model in the table.
            model.SetTimeZone(AppAdvCommandTimeZone.GetInstance().GetTimeZone());
            model.SetEyeTarget(null);

            // Registers the model name against the "MODEL_ETC" command type in the shared name
            // table.
            AppAdvObjectNameTable.GetInstance().AddName(model_name, "MODEL_ETC");

            // Names must be unique: Dictionary.Add throws on a name already in the table, and the
            // steps below, including the callback, would then not be reached.
            m_model_table.Add(model_name, model);

            // Hands the model to the object task manager with the value 1000, then adds its
            // GameObject to render queue control.
            aeObjectTaskManager.GetInstance().RegistTask(model, 1000);

            AppRenderQueueControl.AddGameObject(model.GetGameObject());

            // Waits one more frame before reporting completion.
            yield return 0;

            CallBack(call_back);
        }

        private void CommandModelPosExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // The indexer throws KeyNotFoundException when "name" is absent; the null check below
            // only catches a key that is present with a null value.
            string name = data["name"];
            if (name == null)
            {
                CallBack(call_back);
            }
            else
            {
                if (!m_model_table.ContainsKey(name))
                {
                    CallBack(call_back);
                    return;
                }

                AppAdvModel model = m_model_table[name];
                if (model == null)
                {
                    CallBack(call_back);
                    return;
                }

                Vector3 pos = GetPosition(data);
                Vector3 rot = GetRotation(data);
                // Rotation is set as local Euler angles here, while LoadModel set world angles.
                model.SetLocalEulerAngles(rot);
                model.SetWorldPosition(pos);
            }

            // The render queue is refreshed on every path, even when no model was moved.
            AppRenderQueueControl.UpdateRenderQueue();
            CallBack(call_back);
        }

        /// <summary>
        /// モデルのフェードイン処理
        /// </summary>
        private IEnumerator FadeInModel(Dictionary<string, string> data, AppAdvModel model, OnCommandExecutionEnded call_back)
        {
            // Fades alpha in linearly over FADE_TIME seconds. With a wait time of 0.5, the
            // callback fires after 0.5 s while the fade keeps running to 1.0 s; with a negative
            // wait time, the callback waits for the fade to end.
            float total_time = 0.0f;
            float par = 0.0f;

            float wait_time = GetWaitTime(data);

            bool has_callbacked = false;

            const float FADE_TIME = 1.0f;

            // m_adventure_start_flag comes from the base class. While it is false, the model
            // becomes fully visible in a single step.
            if (!m_adventure_start_flag)
            {
                // アドベンチャー開始前なら、瞬時に完了させる
                model.SetAlpha(1.0f, string.Empty);
                AppRenderQueueControl.UpdateRenderQueue();
                CallBack(call_back);
                yield break;
            }

            while (true)
            {
                // Yields before adding delta time, so the first visible step already has alpha
                // delta/1.0 instead of 0.
                yield return 0;

                total_time += aeTime.GetDeltaTime();

                if (wait_time >= 0 && !has_callbacked && total_time >= wait_time)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }

                // par can pass 1.0 on the last frame (for example 1.02 after a long frame), and
                // that value goes to SetAlpha as it is.
                par = total_time / FADE_TIME;
                model.SetAlpha(1.0f * par, string.Empty);
                AppRenderQueueControl.UpdateRenderQueue();

                if (par >= 1.0f) break;
            }

            // Covers a negative wait time, or a wait time longer than the fade, so the callback
            // still fires once.
            if (!has_callbacked)
            {
                CallBack(call_back);
            }
        }

        /// <summary>
        /// モデルのフェードアウト
        /// </summary>
        private IEnumerator FadeOutModel(Dictionary<string, string> data, AppAdvModel model, string delete_name, OnCommandExecutionEnded call_back)
        {
            // Same timing as FadeInModel, with alpha falling from 1. A non-empty delete_name also
            // removes the model once the fade is done.
            float total_time = 0.0f;
            float par = 0.0f;

            float wait_time = GetWaitTime(data);

            bool has_callbacked = false;

            const float FADE_TIME = 1.0f;

            // This early exit also skips the deletion below, so a DELETE sent before the adventure
            // starts leaves the model in the table at alpha 0.
            if (!m_adventure_start_flag)
            {
                // アドベンチャー開始前なら、瞬時に完了させる
                model.SetAlpha(0.0f, string.Empty);
                AppRenderQueueControl.UpdateRenderQueue();
                CallBack(call_back);
                yield break;
            }

            while (true)
            {
                yield return 0;

                total_time += aeTime.GetDeltaTime();

                if (wait_time >= 0 && !has_callbacked && total_time >= wait_time)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }

                par = total_time / FADE_TIME;

                // Example: par 0.25 gives alpha 0.75. On the last frame par can pass 1, which
                // gives a value slightly below 0.
                model.SetAlpha(1.0f - (1.0f * par), string.Empty);

                AppRenderQueueControl.UpdateRenderQueue();

                if (par >= 1.0f) break;
            }

            // HIDDEN passes an empty name, so the model stays loaded and can be shown again with
            // ACTIVE. If a later fade aborts this coroutine, this cleanup never runs and the model
            // stays in the table.
            if (delete_name != string.Empty)
            {
                aeDebug.Log("Model Delete :" + delete_name);
                model.UnRegistFromManager();
                AppRenderQueueControl.RemoveGameObject(model.GetGameObject());
                AppAdvObjectNameTable.GetInstance().DeleteName(delete_name);
                m_model_table.Remove(delete_name);
                // Teardown runs in this order: task manager, render queue, name table, model
                // table, and only then the model's own Release.
                model.Release();
                model = null;
            }

            if (!has_callbacked)
            {
                CallBack(call_back);
            }
        }

        private void CommandModelEtcExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // Throws if "subcommand" is missing, because this lookup runs before the "name" check.
            string sub_command = data["subcommand"];

            if (!data.ContainsKey("name"))
            {
                aeDebug.Error("CommandChara name key error");
                CallBack(call_back);
                return;
            }

            if (!m_model_table.ContainsKey(data["name"]))
            {
                aeDebug.Error("CommandChara character is null -> " + data["name"]);
                CallBack(call_back);
                return;
            }

            AppAdvModel character = m_model_table[data["name"]];

            string model_id = data["name"];

            // Makes sure a slot exists for the model so that the indexer reads below cannot throw.
            if (!m_fade_coroutine.ContainsKey(model_id))
            {
                m_fade_coroutine.Add(model_id, null);
            }

            switch (sub_command)
            {
                case "DELETE":
                    // Each fade subcommand aborts any fade still running on this model before
                    // starting its own, so only one fade drives its alpha at a time.
                    if (m_fade_coroutine[model_id] != null && m_fade_coroutine[model_id].IsRunning())
                    {
                        m_fade_coroutine[model_id].Abort();
                    }
                    m_fade_coroutine[model_id] = aeCoroutine.Execution(FadeOutModel(data, character, model_id, call_back));
                    break;
                case "HIDDEN":
                    if (m_fade_coroutine[model_id] != null && m_fade_coroutine[model_id].IsRunning())
                    {
                        m_fade_coroutine[model_id].Abort();
                    }
                    m_fade_coroutine[model_id] = aeCoroutine.Execution(FadeOutModel(data, character, string.Empty, call_back));
                    break;
                case "ACTIVE":
                    if (m_fade_coroutine[model_id] != null && m_fade_coroutine[model_id].IsRunning())
                    {
                        m_fade_coroutine[model_id].Abort();
                    }
                    m_fade_coroutine[model_id] = aeCoroutine.Execution(FadeInModel(data, character, call_back));
                    break;
                // The "_F" variants go to the same handlers as the plain forms. A subcommand not
                // listed here does nothing and never invokes the callback.
                case "MOTION":
                case "MOTION_F":
                    CommandModelMotionExecution(data, call_back);
                    break;
                case "ACTION":
                case "ACTION_F":
                    CommandModelActionExecution(data, call_back);
                    break;
                case "IDLING":
                case "IDLING_F":
                    CommandModelIdlingExecution(data, call_back);
                    break;
            }
        }

        /// <summary>
        /// Requires name, action and idling; face values are optional. Reaches this point only
        /// after CommandModelEtcExecution has confirmed that the name is in the table.
        /// </summary>
        private void CommandModelMotionExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = GetName(data);
            if (chara_name == null)
            {
                aeDebug.Log("name key is null");
                CallBack(call_back);
                return;
            }

            string action = GetAction(data);
            if (action == null)
            {
                aeDebug.Log("action key is null");
                CallBack(call_back);
                return;
            }

            string idling = GetIdling(data);
            if (idling == null)
            {
                aeDebug.Log("idling key is null");
                CallBack(call_back);
                return;
            }

            string faceidling = GetFaceIdling(data);

            string faceaction = GetFaceAction(data);

            AppAdvModel g = m_model_table[chara_name];
            if (g == null)
            {
                CallBack(call_back);
                return;
            }

            // Uses the given face action, or else the face idling left pending by the previous
            // MOTION. The completion delegate clears the pending value when PlayReaction invokes
            // it.
            if (faceaction != string.Empty)
            {
                g.PlayReaction(action, faceaction, idling, faceidling, delegate()
                    {
                        SetNextFaceIdling(chara_name, string.Empty);
                    });
            }
            else
            {
                g.PlayReaction(action, GetNextFaceIdling(chara_name), idling, faceidling, delegate()
                    {
                        SetNextFaceIdling(chara_name, string.Empty);
                    });
            }
            // Stores this command's face idling for the next command. Example: MOTION with face
            // idling "smile" stores "smile", and a later ACTION without a face action plays
            // "smile" and then clears it.
            SetNextFaceIdling(chara_name, faceidling);
            // Completion is reported at once, without waiting for the reaction to finish.
            CallBack(call_back);
        }

        private void CommandModelActionExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = GetName(data);
            if (chara_name == null)
            {
                aeDebug.Log("name key is null");
                CallBack(call_back);
                return;
            }

            string action = GetAction(data);
            if (action == null)
            {
                aeDebug.Log("action key is null");
                CallBack(call_back);
                return;
            }

            string faceaction = GetFaceAction(data);

            AppAdvModel character = m_model_table[chara_name];
            if (character == null)
            {
                aeDebug.Log("AppAdvModel is null");
                CallBack(call_back);
                return;
            }
            // Plays the body action and then picks the face animation, with the same fallback to
            // the pending face idling that MOTION uses.
            character.PlayReaction(action);

            if (faceaction != string.Empty)
            {
                character.PlayFaceAnimation(faceaction);
            }
            else
            {
                character.PlayFaceAnimation(GetNextFaceIdling(chara_name));
                // Clears the pending value only after it has been consumed, so it plays once.
                SetNextFaceIdling(chara_name, string.Empty);
            }

            CallBack(call_back);
        }

        private void CommandModelIdlingExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = GetName(data);
            if (chara_name == null)
            {
                aeDebug.Log("name key is null");
                CallBack(call_back);
                return;
            }

            string idling = GetIdling(data);
            if (idling == null)
            {
                aeDebug.Log("idling key is null");
                CallBack(call_back);
                return;
            }

            string faceidling = GetFaceIdling(data);

            AppAdvModel character = m_model_table[chara_name];
            if (character == null)
            {
                aeDebug.Log("AppAdvModel is null");
                CallBack(call_back);
                return;
            }
            // The second argument is 5.0 / 100.0, which is 0.05.
            character.PlayIdling(idling, 5.0f / 100.0f);

            // Unlike the MOTION and ACTION handlers, this check uses IsNullOrEmpty, so a null face
            // idling also falls back to the pending value.
            if (!string.IsNullOrEmpty(faceidling))
            {
                character.PlayFaceAnimation(faceidling);
            }
            else
            {
                // When nothing is pending, GetNextFaceIdling returns an empty string and that is
                // what gets played.
                character.PlayFaceAnimation(GetNextFaceIdling(chara_name));
                SetNextFaceIdling(chara_name, string.Empty);
            }

            CallBack(call_back);
        }

        /// <summary>
        /// Inserts the entry or overwrites it, so each model name holds at most one pending face
        /// animation.
        /// </summary>
        private void SetNextFaceIdling(string chara_name, string next_face_idling)
        {

            if (!m_next_face_idling.ContainsKey(chara_name))
            {
                m_next_face_idling.Add(chara_name, next_face_idling);
            }
            else
            {
                m_next_face_idling[chara_name] = next_face_idling;
            }
        }

        /// <summary>
        /// Returns an empty string for a name that has never been stored.
        /// </summary>
        private string GetNextFaceIdling(string chara_name)
        {
            if (!m_next_face_idling.ContainsKey(chara_name))
            {
                return string.Empty;
            }

            return m_next_face_idling[chara_name];
        }

        /// <summary>
        /// Pushes the current time zone to every loaded model, reading it again for each one.
        /// </summary>
        public void OnTimeZoneCalled()
        {
            foreach (string name in m_model_table.Keys)
            {
                m_model_table[name].SetTimeZone(AppAdvCommandTimeZone.GetInstance().GetTimeZone());
            }
        }

        /// <summary>
        /// Releases every model, aborts running fades, and sets both tables to null. The object
        /// cannot run commands after this, and m_instance is cleared so GetInstance builds a new
        /// one.
        /// </summary>
        public override void Release()
        {


            if (m_model_table != null)
            {
                foreach (string name in m_model_table.Keys)
                {
                    if (m_model_table[name] != null)
                    {
                        m_model_table[name].Release();
                    }
                }
                m_model_table.Clear();
                m_model_table = null;
            }
            m_instance = null;
            if (m_fade_coroutine != null)
            {
                // Fades are aborted after the models have already been released, so a running fade
                // is stopped before its next step touches a released model.
                foreach (string key in m_fade_coroutine.Keys)
                {
                    if (m_fade_coroutine[key] != null && m_fade_coroutine[key].IsRunning())
                    {
                        m_fade_coroutine[key].Abort();
                    }
                }
                m_fade_coroutine.Clear();
                m_fade_coroutine = null;
            }
            m_fade_coroutine = null;
            base.Release();
        }
    }
}
