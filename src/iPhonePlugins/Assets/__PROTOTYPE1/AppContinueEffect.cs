/*
 * Shows a retry overlay prefab on the 2D UI panel and plays its open or close clip. Create loads
 * the prefab hidden, and it must run before either Start method, which reactivate the object and
 * hand the end callback to AppAnimationHelper. Dispose deletes the object.
 */
using UnityEngine;
using Balaso;
using aeUnityEngine;

public class AppContinueEffect : aeBase{

	#region var
	private const string CONTINUE_EFFECT_PREFAB_PATH = "2D/UI/Prefab/UIP_Retry_Wh";
	private const string OPEN_ANIMATION_NAME = "UIA_SceneChange_Opne";
	private const string CLOSE_ANIMATION_NAME = "UIA_SceneChange_Close";
	private GameObject m_game_object;
	#endregion var

	public AppContinueEffect(){
	}

	public void Create(){
		m_game_object = aeResource.Load<GameObject>(CONTINUE_EFFECT_PREFAB_PATH, true);
		// Registers a layer from the UI root, 2D camera and panel names, then parents the prefab
		// under that panel.
		long layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		aeLayerManager.SetGameObjectToPanel(layer_id, m_game_object);

		Transform my_transform = m_game_object.transform;
		// Reset after parenting so the overlay sits at the panel origin at unit scale.
		my_transform.localPosition = Vector3.zero;
		my_transform.localScale = Vector3.one;

		m_game_object.SetActive(false);
	}

	public void StartOpenAnimation(AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end){

		m_game_object.SetActive(true);
		// Stopping first cuts any clip that is still playing, so PlayNow starts the requested one
		// at once.
		m_game_object.animation.Stop();
		m_game_object.animation.PlayQueued(OPEN_ANIMATION_NAME, QueueMode.PlayNow);
		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_game_object, on_animation_end	);
	}

	public void StartCloseAnimation(AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end){

		m_game_object.SetActive(true);
		m_game_object.animation.Stop();
		m_game_object.animation.PlayQueued(CLOSE_ANIMATION_NAME, QueueMode.PlayNow);
		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_game_object, on_animation_end	);
	}

	public override void Dispose (){
		base.Dispose ();
		aeGameObject.Delete(m_game_object);
	}
}
