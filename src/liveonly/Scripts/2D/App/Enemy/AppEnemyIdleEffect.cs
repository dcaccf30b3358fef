/*
 * Creates an object under a parent, with a child named bn_root, and registers an effect on it. It
 * adds this component, which copies a target's world position every frame. When the target is
 * inactive, the component disables itself.
 */
using UnityEngine;



public class AppEnemyIdleEffect : aeMonoBehaviourBase
{
    private Transform m_target;
	private GameObject m_target_object;

    public static AppEnemyIdleEffect Create(GameObject parent_object, aeEffectFileName.eList effect, GameObject game_object)
	{
		GameObject effect_object = aeGameObject.Create("__IdleEffect");
        GameObject bone_object   = aeGameObject.Create("bn_root");
		aeGameObject.AddChild(parent_object, effect_object);
		
        aeGameObject.AddChild(effect_object, bone_object);
        aeEffectManager.Regist(effect, effect_object);
        AppEnemyIdleEffect enemy_idle_effect = aeGameObject.AddComponent<AppEnemyIdleEffect>(effect_object);
        enemy_idle_effect.SetTarget(game_object);
        
		return enemy_idle_effect;
	}

	
	public void SetTarget(GameObject game_object)
	{
		m_target_object = game_object;
        m_target = game_object.transform;
        enabled = true;
        gameObject.SetActive(true);
	}

    private void Update()
    {
    	// This checks activeSelf, so a target hidden only by an inactive parent is still followed.
    	// Once this component is disabled, following resumes only through another SetTarget call.
    	if(!m_target_object.activeSelf)
		{
			enabled = false;
			gameObject.SetActive(false);
			return;
		}
    	
		GetTransform().position = m_target.position;
    }

	public override void OnDestroy () 
	{
		base.OnDestroy();
		
		m_target = null;
    }
	
}
