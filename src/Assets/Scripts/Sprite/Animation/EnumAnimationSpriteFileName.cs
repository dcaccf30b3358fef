/*
 * Member names, via ToString, are the keys looked up in the animation sprite settings table.
 */
using UnityEngine;

using aeAnimationSprite;

public class aeAnimationSpriteFileName
{
	// リストデータ
	public enum eList
	{
		StartProduction,
		Critical,
		EnemyDamage,
		PlayerDamage,
		WaveClear,
		LastWaveClear,
		ChicaChica,
		SKillPoisonScreen,
	};
}
