/*
 * Builds a roulette from a prefab placed on a UI panel and feeds it the user's deck cards and
 * skills. The roulette stays hidden until StartReel shows it and starts it spinning. Create must
 * run before any other method, because they all go through m_reel, which Create sets and Dispose
 * clears. The decide animations are handed straight to the reel component.
 */
using UnityEngine;

public class AppUISkillSelectRouletteLight : aeBase
{
	protected const string ROULETTE_PREFAB_PATH = "2D/UI/Prefab/UIP_Roulette";
	private AppUIRouletteLightComponent m_reel;

	public AppUISkillSelectRouletteLight()
	{

	}

	public void Create( System.Action on_appry_start )
	{

		AppMasterCardSkill[] all_skill = AppDeckHelper.GetUserSkill();

		AppUserCard[] deck_card = AppDeckHelper.GetUserDeckCards();

		GameObject roulette_prefab = aeResource.Load<GameObject>( ROULETTE_PREFAB_PATH, true );

		long panel_handle_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		aeLayerManager.SetGameObjectToPanel( panel_handle_id, roulette_prefab );

		m_reel = aeGameObject.GetComponent<AppUIRouletteLightComponent>( roulette_prefab );

		Transform trans = roulette_prefab.transform;
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;

		m_reel.Create( deck_card, all_skill, on_appry_start );
		// The reel is built hidden, and StartReel is the only method here that makes it visible
		// again.
		m_reel.gameObject.SetActive( false );

	}

	public void StartReel( AppUIRouletteLightComponent.OnSelectDelegate roulette_stop, bool[] status )
	{
		m_reel.gameObject.SetActive( true );

		// The lambda hands the selected index unchanged to the caller's roulette_stop callback.
		m_reel.StartRoulette( ( int select ) =>
		{
			roulette_stop( select );
		},
		status );
	}

	public GameObject GetReelGameObject()
	{
		return m_reel.gameObject;
	}

	public override void Dispose()
	{
		base.Dispose();

		m_reel = null;
	}

	public void StartDecideAnimation(int num, AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end)
	{
		m_reel.StartDecideAnimation( num, on_animation_end );
	}

	public void StartDecideAllAnimation(AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end)
	{
		m_reel.StartDecideAllAnimation( on_animation_end );
	}

	public delegate void OnDecideAnimationEndDelegate();
}
