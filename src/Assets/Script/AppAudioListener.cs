/*
 * Static holder for a "__aeAudioListener" object carrying an AudioListener and marked with
 * DontDeleteOnLoad. Create builds it, and Release deletes it and clears the field.
 */
using UnityEngine;

public class AppAudioListener : aeBase
{
	private static GameObject m_game_object;

	public static void Create()
	{
		m_game_object = aeGameObject.Create( "__aeAudioListener" );
		aeGameObject.AddComponent< AudioListener >( m_game_object );

		aeGameObject.DontDeleteOnLoad( m_game_object );
	}

	public static void Release()
	{
		aeGameObject.Delete( m_game_object );
		m_game_object	= null;
	}
}
