/*
 * Shows a number with a digit sprite set chosen by combo count. Counts 0 to 10 map in pairs to
 * sprite-name sets, and the sprites are switched only when the set changes.
 */
using System.Collections.Generic;

public class AppEnemyDamageNumberComponent : AppNumberComponent
{
	private Dictionary<int, string> SPRITE_NAME_TABLE;
	private string m_now_name;

	public AppEnemyDamageNumberComponent()
	{
		SPRITE_NAME_TABLE = new Dictionary<int, string>();
		SPRITE_NAME_TABLE.Add(0, "Num1");
		SPRITE_NAME_TABLE.Add(1, "Num1");
		SPRITE_NAME_TABLE.Add(2, "Num2");
		SPRITE_NAME_TABLE.Add(3, "Num2");
		SPRITE_NAME_TABLE.Add(4, "Num4");
		SPRITE_NAME_TABLE.Add(5, "Num4");
		SPRITE_NAME_TABLE.Add(6, "Num6");
		SPRITE_NAME_TABLE.Add(7, "Num6");
		SPRITE_NAME_TABLE.Add(8, "Num8");
		SPRITE_NAME_TABLE.Add(9, "Num8");
		SPRITE_NAME_TABLE.Add(10, "NumMax");
		m_now_name = "Num1";
	}

	public void SetNumber(int combo_num, int number)
	{
		// combo_num must be 0 to 10, or the dictionary indexer throws KeyNotFoundException. For
		// example, going from combo 2 to 3 stays on Num2, so ChangeNumberSpriteNames is skipped.
		if (SPRITE_NAME_TABLE[combo_num] != m_now_name)
		{
			m_now_name = SPRITE_NAME_TABLE[combo_num];
			NUMBER_INFO.ChangeNumberSpriteNames(m_now_name);
		}
		SetNumber(number);
	}
}
