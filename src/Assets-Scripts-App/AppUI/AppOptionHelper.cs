/*
 * Keeps the option settings, with the BGM, SE and voice volume rates held in the sound manager
 * groups and the scenario-skip flag in a static field. Each getter, and Save, first calls Load,
 * which reads a four-line file from the persistent data path once and applies it with SetData.
 * SetData sends the volumes to both AppAssetSoundManager and aeSoundManager. Save writes them back
 * in the line order that Load expects.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class AppOptionHelper : aeBase
{
    private const string SAVE_PATH = "OptionSetting.txt";

    /// <summary>
    /// Set at the end of Load so the file is read at most once; nothing here clears it.
    /// </summary>
    private static bool m_loaded = false;
    private static bool m_scenario_skip;


    public static float GetBGMValue()
    {
        Load();
        return AppAssetSoundManager.GetBGM().GetGroupVolumeRate();
    }
    public static float GetSEValue()
    {
        Load();
        return AppAssetSoundManager.GetSE().GetGroupVolumeRate();
    }
    public static float GetVoiceValue()
    {
        Load();
        return AppAssetSoundManager.GetVoice().GetGroupVolumeRate();
    }

    public static bool GetSenarioSkip()
    {
        Load();
        return m_scenario_skip;
    }


    /// <summary>
    /// Does not call Load, so Load can use it without recursing.
    /// </summary>
    public static void SetData(float bgm, float se, float voice, bool scenario_skip)
    {
        AppAssetSoundManager.GetBGM().SetGroupVolumeRate(bgm);
        AppAssetSoundManager.GetSE().SetGroupVolumeRate(se);
        AppAssetSoundManager.GetVoice().SetGroupVolumeRate(voice);

        aeSoundManager.GetBGM().SetGroupVolumeRate(bgm);
        aeSoundManager.GetSE().SetGroupVolumeRate(se);
        aeSoundManager.GetVoice().SetGroupVolumeRate(voice);


        m_scenario_skip = scenario_skip;
    }


    public static void Save()
    {
        // 初回ロードしていない場合は呼び出す
        Load();

        // ファイル保存
        StreamWriter writer = new StreamWriter(GetDataPath(), false, Encoding.UTF8);

        // The order must match Load: BGM, SE, voice, then the skip flag, one value per line.
        writer.WriteLine(AppAssetSoundManager.GetBGM().GetGroupVolumeRate());
        writer.WriteLine(AppAssetSoundManager.GetSE().GetGroupVolumeRate());
        writer.WriteLine(AppAssetSoundManager.GetVoice().GetGroupVolumeRate());
        writer.WriteLine(m_scenario_skip);

        writer.Close();
    }
    public static void Load()
    {
        if (m_loaded == true)
        {
            return;
        }

        // ロードしていない状態ということはデータは未設定
        string[] lines = aeFile.brireZoFile.Load(GetDataPath());
        float bgm, se, voice;
        bool scenario_skip;
        // The checks short-circuit, so any missing or malformed line discards the whole file. For
        // example, a three-line file or "abc" as the BGM value both take the fallback.
        if (lines == null || lines.Length < 4
            || !float.TryParse(lines[0], out bgm) || !float.TryParse(lines[1], out se)
            || !float.TryParse(lines[2], out voice) || !bool.TryParse(lines[3], out scenario_skip))
        {
            // The fallback keeps the current group volumes and turns scenario skip off.
            SetData(AppAssetSoundManager.GetBGM().GetGroupVolumeRate(), AppAssetSoundManager.GetSE().GetGroupVolumeRate(), AppAssetSoundManager.GetVoice().GetGroupVolumeRate(), false);
        }
        else
        {
            SetData(bgm, se, voice, scenario_skip);
        }

        m_loaded = true;
    }


    private static string GetDataPath()
    {
        return Application.persistentDataPath + "/" + SAVE_PATH;
    }
}
