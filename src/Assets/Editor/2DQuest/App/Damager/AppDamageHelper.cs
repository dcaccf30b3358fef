using UnityEngine;

/// <summary>
/// Damageを計算するクラス
/// </summary>
public class AppDamageHelper : aeBase {
	
	/// <summary>
	/// 命中時のdamageを計算する
	/// </summary>
	/// <returns>damage</returns>
	/// <param name="buble">BuBle.</param>
	/// <param name="skill">Skill.</param>
	/// <param name="collider">Collider.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="cam_trans">Cam trans.</param>
	/// <param name="is_critical">If set to <c>true</c> is critical.</param>
	public static float CalcPerfectHitDamage(AppBaseBuble buble, AppSkillManagerInterface skill, AppEnemyCollider collider, float scale, Transform cam_trans, ref bool is_critical)
	{
		Vector3 col_pos = cam_trans.InverseTransformPoint(collider.transform.position);
		Vector3 hit_pos = cam_trans.InverseTransformPoint(buble.GetTransform().position);
		// Distance is taken in the camera's x/y plane, so depth is ignored. Dividing by scale
		// makes it comparable with the collider radius.
		float len = Vector2.Distance(new Vector2(col_pos.x, col_pos.y), new Vector2(hit_pos.x, hit_pos.y)) / scale;
		
		float margin = skill.GetCriticalAreaMargin();
		// A margin of 1 or more makes every hit critical, whatever the distance.
		if (margin >= 1.0f) {
			is_critical = true;
		}
		else {
			// E.g. radius 2.0 and margin 0.5 give 1.0, so a hit at len 0.8 is critical and deals
			// double attack power.
			float critical_point = collider.GetColliderRadius() * margin;
			is_critical = critical_point > len;
		}
		
		return is_critical ? buble.GetAttackPower() * 2.0f : buble.GetAttackPower();
	}
	
	/// <summary>
	/// 単体敵へのダメージを計算する
	/// </summary>
	/// <returns>The damage single enemy.</returns>
	/// <param name="skill">Skill.</param>
	/// <param name="enemy">Enemy.</param>
	/// <param name="type">Type.</param>
	/// <param name="base_damage">Base damage.</param>
	/// <param name="combo">Combo.</param>
	public static int CalcDamageSingleEnemy(AppSkillManagerInterface skill, AppBaseEnemyController enemy, AppSkillDataHelper.eBubleAttackType type, float base_damage, int combo)
	{
		var damage = base_damage * enemy.GetAttributeDamageAdjust(type);
		// Clamped at zero before the remaining multipliers, so a defence value above 1 cannot
		// produce negative damage.
		damage -= damage * enemy.GetSupportDiffenceValue();
		if (damage < 0.0f) {
			damage = 0.0f;
		}
		damage *= skill.GetAttackMargin();
		// Each combo step adds 10%. E.g. 100 after the attack margin with combo 5 gives 150. The
		// int cast then truncates any fraction.
		damage += (damage * combo / 10);
		return (int)damage;
	}
}
