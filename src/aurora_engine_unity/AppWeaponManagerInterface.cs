/// <summary>
/// Weapon manager contract for caching, creating and throwing buble objects, checking whether a
/// given count can be created, reading the throw mode, and getting or setting the active button
/// index.
/// </summary>
public interface AppWeaponManagerInterface
{
	bool IsWeaponActive();
	void AddCache(AppBaseBuble appBaseBuble);
	bool CanCreateBuble(int count);
	AppBaseBuble CreateBuble(UnityEngine.GameObject m_game_object, aeModel m_target_character);
	AppBubleData.eTHROU_MODE GetThrowMode();
	void ThrowBuble(AppBaseBuble m_standby_buble);
	int GetSelectIndex();
	float GetStatusAttackPower();
	int GetActiveButtonIndex();
	void SetActiveButtonIndex(int index);

}
