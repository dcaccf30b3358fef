/// <summary>
/// マイページで鳴らす音をいろいろ
/// </summary>
public class AppMyPageSound : aeBase
{
	private static long m_handle_id = -1;

	/// <summary>
	/// Constructor
	/// </summary>
	public AppMyPageSound()
	{

	}

	public static void Play()
	{
		// Starts the my page BGM only when the handle from the last start (-1 before any start) is
		// not playing, so repeated calls don't restart it.
		if( !aeSoundManager.GetBGM().IsPlaying( m_handle_id ) )
		{
			m_handle_id = aeSoundManager.GetBGM().Play( aeSoundFileName.eList.BgmMypage );
		}
	}
}
