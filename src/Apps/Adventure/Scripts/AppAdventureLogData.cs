/// <summary>
/// アドベンチャーのログのデータ
/// </summary>
public class AppAdventureLogData : aeBase
{
    /// <summary>
    /// Each instance is one log line. The three-argument constructor leaves the voice name null,
    /// and the viewer then hides the voice button.
    /// </summary>
    private string m_speaker_name;
    private string m_speaks;
    /// <summary>
    /// This is the line count reported by the text view. The viewer uses it to size the row and the
    /// label height.
    /// </summary>
    private int m_lines_count;
    private string m_voice_name;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="speaker_name">スピーカー名</param>
    /// <param name="speaks">セリフ</param>
    /// <param name="lines_count">行数</param>
    /// <param name="voice_name">ボイス名</param>
    public AppAdventureLogData(string speaker_name, string speaks, int lines_count, string voice_name)
        : this (speaker_name, speaks, lines_count)
    {
        this.m_voice_name = voice_name;
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="speaker_name">スピーカー名</param>
    /// <param name="speaks">セリフ</param>
    /// <param name="lines_count">行数</param>
    public AppAdventureLogData(string speaker_name, string speaks, int lines_count)
    {
        this.m_speaker_name = speaker_name;
        this.m_speaks = speaks;
        this.m_lines_count = lines_count;
    }
    /// <summary>
    /// スピーカー名の取得
    /// </summary>
    /// <returns>スピーカー名</returns>
    public string GetSpeakerName()
    {
        return this.m_speaker_name;
    }
    /// <summary>
    /// スピーカー名の設定
    /// </summary>
    /// <param name="speaker_name">スピーカー名</param>
    public void SetSpeakerName(string speaker_name)
    {
        this.m_speaker_name = speaker_name;
    }
    /// <summary>
    /// セリフの取得
    /// </summary>
    /// <returns>セリフ</returns>
    public string GetSpeaks()
    {
        return this.m_speaks;
    }
    /// <summary>
    /// セリフの設定
    /// </summary>
    /// <param name="speaks">セリフ</param>
    public void SetSpeaks(string speaks)
    {
        this.m_speaks = speaks;
    }
    /// <summary>
    /// 行数の取得
    /// </summary>
    /// <returns>行数</returns>
    public int GetLinesCount()
    {
        return this.m_lines_count;
    }
    /// <summary>
    /// 行数の設定
    /// </summary>
    /// <param name="lines_count">行数</param>
    public void SetLinesCount(int lines_count)
    {
        this.m_lines_count = lines_count;
    }
    /// <summary>
    /// ボイス名の取得
    /// </summary>
    /// <returns>ボイス名</returns>
    public string GetVoiceName()
    {
        return this.m_voice_name;
    }
    /// <summary>
    /// ボイス名の設定
    /// </summary>
    /// <param name="voice_name">ボイス名</param>
    public void SetVoiceName(string voice_name)
    {
        this.m_voice_name = voice_name;
    }
}
