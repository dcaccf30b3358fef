/*
 * Test setup that registers an AppGachaEffectTestScene and keeps it for OnGUI. OnGUI lays out
 * three buttons in a row. Each asks the scene to replay the throw effect for N, R or SR, then
 * plays the matching inspector-assigned sequence on the timeline animation by the sequence's name.
 */
using UnityEngine;

public class AppGachaEffectTestSceneSetting
	: aeSceneSettingBase
{
	public AppTimeLineAnimation TIME_LINE_ANIMATION;
	public AppEntityAnimationSequence NORMAL_SEQUENSE;
	public AppEntityAnimationSequence RARE_SEQUENSE;
	public AppEntityAnimationSequence SUPER_RARE_SEQUENSE;

	AppGachaEffectTestScene m_scene;

	protected override void Initialize()
	{
		base.Initialize();

		m_scene = new AppGachaEffectTestScene();
		aeSceneManager.GetInstance().RegistSceneClass( m_scene );
	}

	void PlaySequence( AppEntityAnimationSequence sequence ){
		// Unity's implicit object-to-bool check skips playback when either object is unassigned or
		// destroyed.
		if( TIME_LINE_ANIMATION && sequence ){
			TIME_LINE_ANIMATION.Play( sequence.name );
		}
	}

	void OnGUI(){
		using( new GUILayout.HorizontalScope() ){
			if( GUILayout.Button("Normal") ){
				m_scene.PlayPattern( AppGachaEffect.eGachaMotionType.Normal, AppSkillDataHelper.eReality.N );
				PlaySequence( NORMAL_SEQUENSE );
			}
			if( GUILayout.Button("Rare") ){
				m_scene.PlayPattern( AppGachaEffect.eGachaMotionType.Rare, AppSkillDataHelper.eReality.R );
				PlaySequence( RARE_SEQUENSE );
			}
			if( GUILayout.Button("SuperRare") ){
				// SuperRare uses the Rare motion type with the SR card and the super-rare
				// sequence.
				m_scene.PlayPattern( AppGachaEffect.eGachaMotionType.Rare, AppSkillDataHelper.eReality.SR );
				PlaySequence( SUPER_RARE_SEQUENSE );
			}
		}
	}
}
