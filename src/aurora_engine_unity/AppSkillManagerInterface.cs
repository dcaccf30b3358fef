/// <summary>
/// Float margin getters for attack, speed-down, reload and other stats, plus ammo consumption,
/// current status and skill-type checks.
/// </summary>
public interface AppSkillManagerInterface
{
	float GetAttackMargin();
	float GetSpeedDownMargin();
	float GetCriticalAreaMargin();
	float GetReloadSpeedMargin();
	float GetNockBackMargin();
	float GetAmmoSizeMargin();
	int GetAmmoConsumption();
	AppSkillManager.eSkillStatus GetStatus();
	bool IsSkillActiveType(AppSkillDataHelper.eSkillType type);
}
