/*
 * Contract an enemy manager offers to enemy controllers and game code. It covers checking enemies
 * by index list, by area or by active state, creating instances, and receiving death, activation,
 * attack, hit and skill-end notifications. Listeners for enemy activation are added and removed
 * through a pair of matching calls, and plain actions and idle effects can also be registered.
 */
using UnityEngine;
using System;

public interface AppEnemyManagerInterface
{
	bool IsListEnemyDie(int[] indexes);
	bool IsListEnemyAppered(int[] indexes);
	void CreateEnemyInstance(AppBaseEnemyController controller, AppEnemyData.eHPGaugeType show_gauge);
	void OnEnemyDie(AppBaseEnemyController controller, aeEffectFileName.eList die_effect, Vector3 position);
	/// <summary>
	/// This overload adds a flag for whether the death effect is used.
	/// </summary>
	void OnEnemyDie(AppBaseEnemyController controller, aeEffectFileName.eList die_effect, Vector3 position, bool use_effect);
	void OnEnemyActive(AppBaseEnemyController controller);
	bool IsOtherAllDie(AppBaseEnemyController controller);
	void OnEnemyAttack(AppBaseEnemyController enemy, int damage);
	AppBaseEnemyController[] GetAreaEnemy(Vector3 pos, float radius);
	/// <summary>
	/// Extra enemy types go in a params array, and callers may pass none.
	/// </summary>
	AppBaseEnemyController[] GetAreaEnemy(Vector3 pos, float radius, params AppEnemyData.eEnemyType[] width_out);
	void DamageListEnemy(AppBaseEnemyController[] list, int damage);
	AppBaseEnemyController[] GetActiveEnemyes();
	AppBaseEnemyController[] GetActiveEnemyes(params AppEnemyData.eEnemyType[] width_out);
	void OnBubleHitEnemy(AppEnemyCollider collier, AppBaseEnemyController controller, AppBaseBuble buble);
	bool IsOffScreen(AppBaseEnemyController controller);
	void DeleteOnEnemyActiveEvent(AppEnemyManager.OnEnemyActiveDelegate delete_function);
	void RegistrOnEnemyActiveEvent(AppEnemyManager.OnEnemyActiveDelegate add_function);
	void OnSkillEnd(AppBaseEnemySkillTask end_skill);
	void DieStart(AppBaseEnemyController enemy);
	void AddCombo();
	void RegistIdleEffect(aeEffectFileName.eList effect, GameObject game_object);
	void RegistrAction(Action action);
}
