/*
 * Holds only nested enums, each starting at zero, for enemy appearance, attribute, type, HP gauge
 * and kill requirement; the serializable class itself has no fields.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class AppEnemyData
{
	public enum EnemyAppearType : int
	{
		First = 0,
		Time,
		ListEnemyAppered,
		ListEnemyDie,
		ListEnemyDieAndTime
	}

	public enum eEnemyAttribute : int
	{
		Normal = 0,
		Red,
		Green,
		Blue,
		All,
	}

	public enum eEnemyType : int
	{
		Normal = 0,
		Bom,
		Poison,
		Support,
		Bounus,
		Boss,
	}

	public enum eHPGaugeType : int
	{
		None = 0,
		Normal,
		Boss
	}

	public enum eKillNecessityType
	{
		Normal = 0,
		NotKillNecessity,		//倒すことが不要
		NotKillNecessityAndLoop,		//倒すことが不要かつループして出現する
	}
}
