/*
 * Test scene for the gacha effect. It builds three cards, N, R and SR, that differ only in one
 * master card constructor argument. It starts an AppGachaEffect with all three and three false new
 * flags. When ready, it opens the transition and plays with no completion callback. PlayPattern,
 * called from AppGachaEffectTestSceneSetting's buttons, replaces the effect's card list with the
 * card of one rarity and replays the throw effect.
 */
using System.Collections.Generic;

public class AppGachaEffectTestScene : aeSceneBase {
	private AppGachaEffect m_gacha_effect;
	private Dictionary< AppSkillDataHelper.eReality, AppUserCard> m_card_list;

	public override void StartExecution(){
		base.StartExecution();

		m_card_list = new Dictionary<AppSkillDataHelper.eReality, AppUserCard>();
		var n_card = new AppMasterCard(0,string.Empty,string.Empty,101,0, AppSkillDataHelper.eBubleAttackType.All, 0,0,0, string.Empty, 1, 1,1,1, 0, 1,1,1,1,1, 1,1,1,1, 1,1,1,1,1,1, 1,1 );
		var r_card = new AppMasterCard(0,string.Empty,string.Empty,101,0, AppSkillDataHelper.eBubleAttackType.All, 0,0,0, string.Empty, 2, 1,1,1, 0, 1,1,1,1,1, 1,1,1,1, 1,1,1,1,1,1, 1,1 );
		var sr_card = new AppMasterCard(0,string.Empty,string.Empty,101,0, AppSkillDataHelper.eBubleAttackType.All, 0,0,0, string.Empty, 3, 1,1,1, 0, 1,1,1,1,1, 1,1,1,1, 1,1,1,1,1,1, 1,1 );
		// The dictionary holds exactly N, R and SR; indexing it with any other rarity throws
		// KeyNotFoundException.
		m_card_list.Add( AppSkillDataHelper.eReality.N, new AppUserCard(0,1,1,1,1,0, n_card ) );
		m_card_list.Add( AppSkillDataHelper.eReality.R, new AppUserCard(0,1,1,1,1,0, r_card ) );
		m_card_list.Add( AppSkillDataHelper.eReality.SR, new AppUserCard(0,1,1,1,1,0, sr_card ) );

		// The effect starts on background 0, as AppGachaEffectScene uses for bg id 0.
		m_gacha_effect = new AppGachaEffect( true, "GACHA_MOD_BG0", new AppUserCard[]{ m_card_list[AppSkillDataHelper.eReality.N], m_card_list[AppSkillDataHelper.eReality.R], m_card_list[AppSkillDataHelper.eReality.SR] }, new bool[3], () => { 
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			m_gacha_effect.StartEffect( null );
		});
	}

	public void PlayPattern( AppGachaEffect.eGachaMotionType type, AppSkillDataHelper.eReality rare ){
		// Each call replaces the effect's list with a single card of that rarity before replaying.
		m_gacha_effect.SetCardList( new AppUserCard[]{ m_card_list[rare] } );
		m_gacha_effect.PlayThrowEffect();
	}

	public override void Execution(){
		base.Execution();
	}

	public override void EndExecution(){
		base.EndExecution();
	}
}
