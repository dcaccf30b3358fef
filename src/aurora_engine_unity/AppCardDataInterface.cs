/*
 * Read-only contract for a card's master data: ID, names, resource, material and attack type,
 * Min/Max pairs for ammo, attack and the other growth stats, then cost, rarity, skill and voice
 * IDs, level limits and gallery ordering.
 */
using System;

public interface AppCardDataInterface
{
	int GetMasterID();
	string GetName();
	string GetKanaName();
	int GetResourceID();
	int GetMaterial();
	AppSkillDataHelper.eBubleAttackType GetAttackType();
	int GetGrowType();
	int GetExpandableCount();
	int GetAmmoMin();
	int GetAmmoMax();
	int GetAmmoRecoverPercount();
	int GetAmmoRecoverRateMin();
	int GetAmmoRecoverRateMax();
	int GetAttackMin();
	int GetAttackMax();
	int GetAttackRateMin();
	int GetAttackRateMax();
	int GetChargeRateMin();
	int GetChargeRateMax();
	int GetCargeScaleMin();
	int GetCargeScaleMax();
	int GetNockBackMin();
	int GetNockBackMax();
	int GetCost();
	int GetRarity();
	int GetSkillID();
	int GetVoiceID();
	int GetLevelLimit();
	int GetLevelMax();
	int GetGalleryPriority();
	/// <summary>
	/// System is imported for the DateTime this gallery date getter returns.
	/// </summary>
	DateTime GetGalleryDisplayDate();	
}
