/*
 * Keeps a table of character models keyed by their script name and runs the "CHARA" command family
 * on them. "CHARA" builds a model asynchronously, then registers it with the name table,
 * render-queue control and task manager. "CHARA_POS" moves a model, and "CHARA_NURE" sets or
 * resets its wet data. "CHARA_ETC" branches on a subcommand into fades, motions, idling and
 * attachments. Fades use one coroutine slot per name, so a new fade for a character aborts its
 * previous one. A "DELETE" fade-out ends by removing the character from every registry it joined
 * at load. The public time-zone and mouth methods act only on characters already in the table.
 */
namespace nortaRel
{
    using System.Collections.Generic;
    using System.Collections;
    using UnityEngine;
    using aeUnityEngine;

    public class AppAdvCommandCharacter : AppAdvCommandBase
    {
        private const float DEFAULT_BLEND = 0.5f;

        private static AppAdvCommandCharacter m_instance;

        /// <summary>
        /// Entries are added only after a model finishes building, and removed only at the end of a
        /// "DELETE" fade-out.
        /// </summary>
        private Dictionary<string, AppCharacterModel> m_character_table = new Dictionary<string, AppCharacterModel>();

        /// <summary>
        /// One fade coroutine handle per character name. A slot is created holding null the first
        /// time a "CHARA_ETC" command names that character.
        /// </summary>
        private Dictionary<string, aeCoroutine> m_fade_coroutine = new Dictionary<string, aeCoroutine>();

        public AppAdvCommandCharacter()
        {

        }

        public static AppAdvCommandCharacter GetInstance()
        {

            if (m_instance == null)
            {
                m_instance = new AppAdvCommandCharacter();
            }

            return m_instance;
        }

        public static void DeleteInstance()
        {

            if (m_instance != null)
            {
                m_instance.Release();
                m_instance = null;
            }
        }

        /// <summary>
        /// Aborts every running fade before dropping both dictionaries, so no fade coroutine keeps
        /// writing alpha afterwards.
        /// </summary>
        public override void Release()
        {
            m_character_table.Clear();
            m_instance = null;

            if(m_fade_coroutine!=null)
            {
                foreach(string key in m_fade_coroutine.Keys)
                {
                    if(m_fade_coroutine[key] != null && m_fade_coroutine[key].IsRunning() == true)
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

        public override void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded call_back)
        {

            // Unrecognised command types do nothing and call no callback.
            switch (command_type)
            {
                case "CHARA":
                    CommandCharaExecution(data, call_back);
                    break;

                case "CHARA_POS":
                    CommandCharaPosExecution(data, call_back);
                    break;

                case "CHARA_NURE":
                    CommandCharaNureExecution(data, call_back);

                    break;

                case "CHARA_ETC":
                    CommandCharaEtcExecution(data, call_back);

                    break;
            }

        }

        private bool CommandCharaExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // The load coroutine's handle is not kept, so a later command cannot abort a load in
            // progress.
            aeCoroutine.Execution(LoadCharacter(data, call_back));
            return true;
        }

        private IEnumerator LoadCharacter(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = data["name"];

            if (chara_name == null)
            {
                CallBack(call_back);
                yield break;
            }
            string head = data["headfile"];
            string body = data["bodyfile"];
            string water = data["waterfile"];

            Vector3 pos = GetPosition(data);
            Vector3 rot = GetRotation(data);

            AppCharacterModel character = new AppCharacterModel();

            // The model builds over several frames. The loop polls IsCreate each frame, and pose,
            // time zone and other state are applied only once it is built.
            character.CreateCharacter(body, head , "C0_MOT_0" ,water);
            while (character.IsCreate() == false)
            {
                yield return 0;
            }
            character.SetWorldPosition(pos);
            character.SetWorldEulerAngles(rot);
            // Takes the time zone current at load. Later changes reach the model through
            // OnTimeZoneCalled.
            character.SetTimeZone(AppAdvCommandTimeZone.GetInstance().GetTimeZone());
            character.SetWaitMotion(string.Empty,string.Empty);
            character.SetLookTarget(null, null);
            character.SetHeadLookEnable(false);

            // Registers the name together with the command type "CHARA_ETC".
            AppAdvObjectNameTable.GetInstance().AddName(chara_name, "CHARA_ETC");

            // Dictionary.Add throws if the name is already present, so a name must be deleted
            // before it can be loaded again.
            m_character_table.Add(chara_name,character);
            AppRenderQueueControl.AddGameObject(character.GetGameObject());
            aeObjectTaskManager.GetInstance().RegistTask(character,1000);

            // The script continues only after the model is fully registered.
            CallBack(call_back);
        }

        private bool CommandCharaPosExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = data["name"];
            if (chara_name == null)
            {
                CallBack(call_back);
                return false;
            }

            AppCharacterModel character = m_character_table[chara_name];
            if (character == null)
            {
                CallBack(call_back);
                return false;
            }

            Vector3 pos = GetPosition(data);
            Vector3 rot = GetRotation(data);

            character.SetWorldPosition(pos);
            character.SetWorldEulerAngles(rot);
            // The render queue is recomputed after the pose change.
            AppRenderQueueControl.UpdateRenderQueue();

            CallBack(call_back);
            return true;
        }

        private bool CommandCharaNureExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string chara_name = data["name"];
            if (chara_name == null)
            {
                aeDebug.Log("chara not found :" + data["name"]  );
                CallBack(call_back);
                return false;
            }

            AppCharacterModel character = m_character_table[chara_name];

            string wet_file = data["waterfile"];

            // An empty or missing file name clears the wet state. Otherwise the named wet data
            // file is applied.
            if (wet_file == null || wet_file.Length == 0)
            {
                character.ResetWet();
            }
            else
            {
                character.SetWetData(wet_file);
            }

            CallBack(call_back);
            return true;
        }

        private void CommandCharaEtcExecution(Dictionary<string, string> data,OnCommandExecutionEnded call_back)
        {
            string value = data["subcommand"];

            if (data.ContainsKey("name") == false)
            {
                aeDebug.Error("CommandChara name key error");
                CallBack(call_back);
                return;
            }

            if (m_character_table.ContainsKey(data["name"]) == false)
            {
                aeDebug.Error("CommandChara character is null -> " + data["name"]);
                CallBack(call_back);
                return;
            }

            AppCharacterModel character = m_character_table[data["name"]];

            string name = data["name"];

            // Creates the per-name fade slot so the lookups in the cases below always find a key.
            if (m_fade_coroutine.ContainsKey(name) == false)
            {
                m_fade_coroutine.Add(name, null);
            }

            switch (value)
            {
                // 退場
                case "DELETE":
                    if (m_fade_coroutine[name] != null && m_fade_coroutine[name].IsRunning() == true)
                    {
                        m_fade_coroutine[name].Abort();
                    }

                    m_fade_coroutine[name] = aeCoroutine.Execution(FadeOutCharacter(data, character, name, call_back));

                    break;

                // 非表示
                case "HIDDEN":
                    if (m_fade_coroutine[name] != null && m_fade_coroutine[name].IsRunning() == true)
                    {
                        m_fade_coroutine[name].Abort();
                    }
                    m_fade_coroutine[name] = aeCoroutine.Execution(FadeOutCharacter(data, character, string.Empty, call_back));

                    break;

                // 表示
                case "ACTIVE":
                    if (m_fade_coroutine[name] != null && m_fade_coroutine[name].IsRunning() == true)
                    {
                        m_fade_coroutine[name].Abort();
                    }

                    m_fade_coroutine[name] = aeCoroutine.Execution(FadeInCharacter(data, character, call_back));
                    break;

                // モーション
                case "MOTION":
                // The "_F" variants use the same handler as their plain forms in each of these
                // pairs.
                case "MOTION_F":
                    CommandCharaMotionExecution(data, call_back);

                    break;

                // アクション
                case "ACTION":
                case "ACTION_F":
                    CommandCharaActionExecution(data, call_back);

                    break;

                // アイドリング
                case "IDLING":
                case "IDLING_F":
                    CommandCharaIdlingExecution(data, call_back);
                        
                    break;
                // パーツ
                case "PARTS":
                    CommandCharaAttachmentExecution(data, call_back);
                        
                    break;
                    // パーツ削除
                case "PARTS_DELETE":
                    CommandCharaAttachmentDeleteExecution(data, call_back);

                    break;
            }
        }

        // モーション再生
        private void CommandCharaMotionExecution(Dictionary<string,string> data , OnCommandExecutionEnded call_back)
        {
            // Requires name, action and idling, and any missing one completes the command without
            // playing. The face values are passed through as returned.
            string name = GetName(data);
            if (name == null)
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
            string face_idling = GetFaceIdling(data);
            string face_action = GetFaceAction(data);

            AppCharacterModel character = m_character_table[name];
            if (character == null)
            {
                CallBack(call_back);
                return;
            }

            // Plays the action with its face animation, with idling and face idling passed as the
            // follow-on pair.
            character.PlayCharacterReaction(action, face_action, idling , face_idling);

            CallBack(call_back);
        }

        // アクション
        private void CommandCharaActionExecution(Dictionary<string,string> data,OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            if (name == null)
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
            string face_action = GetFaceAction(data);

            AppCharacterModel character = m_character_table[name];
            if (character == null)
            {
                CallBack(call_back);
                return;
            }

            // Plays only the action and face action, with no idling pair.
            character.PlayCharacterReaction(action, face_action);
            CallBack(call_back);
        }

        // アイドリング
        private void CommandCharaIdlingExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            if (name == null)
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
            string face_idling = GetFaceIdling(data);

            AppCharacterModel character = m_character_table[name];
            if(character == null)
            {
                CallBack(call_back);
                return;
            }

            // The body idling and the face animation are started by separate calls.
            character.PlayIdling(idling);
            character.PlayFaceAnimation(face_idling);

            CallBack(call_back);
        }

        // アクセサリ
        private void CommandCharaAttachmentExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            if (name == null)
            {
                aeDebug.Log("name is null");
                CallBack(call_back);
                return;
            }

            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Log("filename is null");
                CallBack(call_back);
                return;
            }
            AppCharacterModel character = m_character_table[name];
            if (character == null)
            {
                aeDebug.Log("character is null");
                CallBack(call_back);
                return;
            }

            // The attachment is set with the current time zone.
            character.SetAttachment(AppAdvCommandTimeZone.GetInstance().GetTimeZone(),file_name);
            CallBack(call_back);
        }

        // アクセサリ
        private void CommandCharaAttachmentDeleteExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            if (name == null)
            {
                aeDebug.Log("name is null");
                CallBack(call_back);
                return;
            }

            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Log("filename is null");
                CallBack(call_back);
                return;
            }
            AppCharacterModel character = m_character_table[name];
            if (character == null)
            {
                aeDebug.Log("character is null");
                CallBack(call_back);
                return;
            }

            character.DeleteAttachment(file_name);
            CallBack(call_back);
        }

        // フェードイン
        private IEnumerator FadeInCharacter(Dictionary<string, string> data,AppCharacterModel character, OnCommandExecutionEnded call_back)
        {
            float total_time = 0f;
            float par = 0f;
            float wait_time = GetWaitTime(data);

            bool has_callbacked = false;

            // m_adventure_start_flag is inherited state. While it is false the character appears
            // at once with no animation.
            if (m_adventure_start_flag == false)
            {
                character.SetCharacterModelAlpha(1f);
                AppRenderQueueControl.UpdateRenderQueue();
                CallBack(call_back);
                yield break;
            }

            while (true)
            {
                yield return 0;

                total_time += aeTime.GetDeltaTime();

                if (wait_time >= 0f && total_time >= wait_time && has_callbacked == false)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }
                // The fade length is fixed at one second whatever the data says. For example,
                // after 0.25 s the alpha is 0.25.
                par = total_time / 1f;
                character.SetCharacterModelAlpha(1f * par);
                AppRenderQueueControl.UpdateRenderQueue();
                if (par >= 1f)
                {
                    break;
                }
            }

            if (has_callbacked == false)
            {
                CallBack(call_back);
            }



        }
        // フェードアウト
        private IEnumerator FadeOutCharacter(Dictionary<string, string> data, AppCharacterModel character, string delete_name, OnCommandExecutionEnded call_back)
        {
            float total_time = 0f;
            float par = 0f;
            float wait_time = GetWaitTime(data);
            bool has_callbacked = false;

            if (m_adventure_start_flag == false)
            {
                character.SetCharacterModelAlpha(0);
                AppRenderQueueControl.UpdateRenderQueue();
                CallBack(call_back);
                yield break;
            }

            while (true)
            {
                yield return 0;

                total_time += aeTime.GetDeltaTime();

                if (wait_time >= 0f && has_callbacked == false && total_time >= wait_time)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }
                par = total_time / 1f;
                character.SetCharacterModelAlpha(1f - 1f * par);
                AppRenderQueueControl.UpdateRenderQueue();
                if (par >= 1f)
                {
                    break;
                }
            }
            // Only a "DELETE" fade-out supplies a name here. Cleanup undoes the load's
            // registrations: render queue, name table, task manager, table, and then the model
            // itself.
            if (delete_name.Length != 0)
            {
                AppRenderQueueControl.RemoveGameObject(character.GetGameObject());
                AppAdvObjectNameTable.GetInstance().DeleteName(delete_name);
                character.UnRegistFromManager();
                m_character_table.Remove(delete_name);
                character.Release();
                character = null;
                
            }
            // Keeps the callback to exactly one call when wait_time was negative or longer than
            // the fade.
            if (has_callbacked == false)
            {
                CallBack(call_back);
            }
        }

        /// <summary>
        /// Pushes the current time zone to every loaded character.
        /// </summary>
        public void OnTimeZoneCalled()
        {
            foreach (string key in m_character_table.Keys)
            {
                m_character_table[key].SetTimeZone(AppAdvCommandTimeZone.GetInstance().GetTimeZone());
            }
        }

        /// <summary>
        /// Names not in the table are ignored here and in MouthActionEnd.
        /// </summary>
        public void MouthActionStart(string name)
        {
            if (m_character_table.ContainsKey(name) == true)
            {
                var chara = m_character_table[name];
                chara.StartMouthAnimation();
            }
        }

        public void MouthActionEnd(string name)
        {
            if (m_character_table.ContainsKey(name) == true)
            {
                var chara = m_character_table[name];
                chara.StopMouthAnimation();
            }
        }
    }
}
