/*
 * Plays the gacha draw effect for data stored in static fields by SetGachaEffectData. The caller
 * sets that data before switching to this scene. StartExecution builds an AppGachaEffect on
 * background "GACHA_MOD_BG" plus the id. When the effect reports ready, it opens the scene
 * transition and starts the effect. When the effect ends, one card returns to UI_GachaScene, and
 * several go on to UI_GachaGetListScene.
 */
using UnityEngine;

/// <summary>
/// ガチャの演出シーン
/// </summary>
public class AppGachaEffectScene : aeSceneBase {
	private const string BG_NAME = "GACHA_MOD_BG";

	private AppGachaEffect m_gacha_effect;

	private static bool m_is_free;
	private static int m_bg_id;
	private static AppUserCard[] m_card_list;
	private static bool[] m_is_new_flags;
	
	/// <summary>
	/// The values stay in static fields until the next call, so they survive the scene change.
	/// </summary>
	public static void SetGachaEffectData( bool is_free, int bg_id, AppUserCard[] card_list, bool[] is_new_flags ){
		m_is_free = is_free;
		m_bg_id = bg_id;
		m_card_list = card_list;
		m_is_new_flags = is_new_flags;
	}

	public override void StartExecution(){
		base.StartExecution();

		// A null or empty list creates no effect, so the scene does nothing.
		if( m_card_list == null ) return;
		if( m_card_list.Length == 0 ) return;

		m_gacha_effect = new AppGachaEffect( 
			m_is_free,
			BG_NAME + m_bg_id.ToString(),
			m_card_list,
			m_is_new_flags,
			() => { 
				aeSceneManager.GetInstance().OpenSceneCahngeEffect( () => {
					m_gacha_effect.StartEffect( () => {

						if( m_card_list.Length == 1 ){
							aeSceneManager.GetInstance().ChangeScene("UI_GachaScene");
						} else {
							// The static list scene is filled before the change so its
							// StartExecution finds the cards.
							AppGachaGetListScene.SetCardList( m_card_list, m_is_new_flags );
							aeSceneManager.GetInstance().ChangeScene("UI_GachaGetListScene");
						}

					});
				});
			}
		);
	}

	public override void Execution(){
		base.Execution();
	}

	public override void EndExecution(){
		base.EndExecution();
	}
}
