/*
 * Runs the "EFFECT" script commands, keeping at most one live effect object per effect name. Each
 * play command first deletes any effect under that name, then wraps a deferred
 * AppAssetEffectManager.Regist call in a new AppAdvEffectObject and starts it. Registration
 * includes position and rotation only when the command carries them. File names are remembered per
 * effect name, so later commands may omit the file. A table entry is removed when its effect
 * reports its end through OnEffectEnd.
 */
namespace nortaRel
{
    using System.Collections.Generic;
    using UnityEngine;

    public class AppAdvCommandEffect : AppAdvCommandBase
    {

        public delegate void OnEffectEndDelegate(AppAdvEffectObject effect);

        protected Dictionary<string, AppAdvEffectObject> m_effect_table;

        /// <summary>
        /// Holds the first file name seen for each effect name. Later file names for that name are
        /// never stored.
        /// </summary>
        protected Dictionary<string, string> m_effect_name_cache;

        private static AppAdvCommandEffect m_instance;

        public AppAdvCommandEffect()
        {
            m_effect_table = new Dictionary<string, AppAdvEffectObject>();
            m_effect_name_cache = new Dictionary<string, string>();
        }

        public static AppAdvCommandEffect GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandEffect();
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

        public override void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            string file_name = GetFileName(data);

            // エフェクト名キャッシュが無ければ登録
            if (m_effect_name_cache.ContainsKey(name) == false)
            {
                m_effect_name_cache.Add(name, file_name);
            }
            // ファイル名が無ければ、キャッシュから持ってくる
            if (file_name == null && m_effect_name_cache.ContainsKey(name) == true)
            {
                file_name = m_effect_name_cache[name];
            }

            switch (command_type)
            {
                case "EFFECT":
                    EffectCommand(name, file_name, 1, call_back, GetPositions(data));
                    break;

                case "EFFECT_COUNT":
                    int count = GetCount(data);
                    // "count" is removed before GetPositions, which uses the entry count. A
                    // command with only two other entries besides count then yields no positions.
                    data.Remove("count");
                    EffectCommand(name, file_name, count, call_back, GetPositions(data));
                    break;

                case "EFFECT_POS":
                    // Re-creates the effect with the existing effect's play count, or 1 if none is
                    // live.
                    EffectCommand(name, file_name, ((m_effect_table.ContainsKey(name) == true) ? m_effect_table[name].GetPlayCount() : 1), call_back, GetPositions(data));
                    break;

                case "EFFECT_STOP":
                    // Completes immediately through the delegate itself rather than through
                    // CallBack.
                    DeleteEffect(name);
                    call_back();
                    break;
            }
        }

        private Vector3[] GetPositions(Dictionary<string, string> data)
        {
            // Positions are included only when the command has more than two entries. This is a
            // count test, not a check for position keys.
            if (data.Count <= 2)
            {
                return null;
            }
            return new Vector3[]
            {
                GetPosition(data),
                GetRotation(data),
            };
        }

        protected void EffectCommand(string name, string file_name, int effect_count,
                OnCommandExecutionEnded call_back,
                params Vector3[] positions)
        {
            // エフェクトが既に居たら削除
            DeleteEffect(name);
            // The delegate defers the Regist call until the effect object invokes it. It captures
            // file_name and positions, with a scale of Vector3.one.
            AppAdvEffectObject.StartEffectDelegate f;
            if (positions != null && positions.Length == 2)
            {
                f = (AppAssetEffectObject.CallBack ef_call_back) =>
                    AppAssetEffectManager.Regist(file_name, positions[0], positions[1], Vector3.one, ef_call_back);
            }
            else
            {
                f = (AppAssetEffectObject.CallBack ef_call_back) =>
                    AppAssetEffectManager.Regist(file_name, null, ef_call_back);
            }

            AppAdvEffectObject effect = new AppAdvEffectObject(name, effect_count,OnEffectEnd, call_back, f);
            effect.Start();
            if (m_effect_table.ContainsKey(name) == false)
            {
                m_effect_table.Add(name, effect);
            }
            else
            {
                m_effect_table[name] = effect;
            }
        }
        /// <summary>
        /// Calls Delete but leaves the entry in place. Entries leave the table only through
        /// OnEffectEnd or by being replaced in EffectCommand.
        /// </summary>
        protected void DeleteEffect(string name)
        {
            if(m_effect_table  == null)
            {
                return;
            }
            if (m_effect_table.ContainsKey(name) == false)
            {
                return;
            }

            if (m_effect_table[name] != null)
            {
                m_effect_table[name].Delete();
            }
            
        }

        protected void OnEffectEnd(AppAdvEffectObject effect)
        {
            m_effect_table.Remove(effect.GetName());
        }

        /// <summary>
        /// Drops the name cache and calls Delete on every tracked effect before clearing the table.
        /// </summary>
        public override void Release()
        {
            base.Release();
            m_instance = null;
            if (m_effect_name_cache != null)
            {
                m_effect_name_cache.Clear();
                m_effect_name_cache = null;
            }
            
            if (m_effect_table != null)
            {
                foreach (string name in m_effect_table.Keys)
                {
                    m_effect_table[name].Delete();
                }
                m_effect_table.Clear();
            }
        }
    }
}
