/*
 * Holds one enemy placement inside a wave, read once from a JSON row. The row gives the enemy and
 * wave ids, a position, and spawn requirements. These include a delay, scaled from the raw value
 * by 1/1000, and an optional comma-separated list of required enemy ids, which is parsed into an
 * int array. Dispose drops that array.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppMasterStageWaveEnemy : aeBase
{
	// flags

	// properties
	private long m_id;
	private int m_wave_id;
	private int m_enter_id;
	private int m_enemy_id;
	private int m_type;
	private Vector3 m_position;
	private int m_requirement;
	private float m_requirement_time;
	private int[] m_requirement_enemies;
	private int m_animation;
	private int m_start_frame;
	private int m_drop_item_index;


	// public operator
	public AppMasterStageWaveEnemy (aeJson.aeJsonData json)
	{
		// initialize
		m_id = (long)json ["id"];
		m_wave_id = (int)json ["wave_id"];
		m_enter_id = (int)json ["enter_id"];
		m_enemy_id = (int)json ["enemy_id"];
		m_type = (int)json ["type"];
		m_position = new Vector3 ((float)(double)json ["position_x"], (float)(double)json ["position_y"], (float)(double)json ["position_z"]);
		m_requirement = (int)json ["requirement"];
		// The raw integer is divided by 1000f, so 1500 becomes 1.5.
		m_requirement_time = (int)json ["requirement_time"] / 1000f;
		
		// When the text is empty or only whitespace, the array is never created and stays null.
		var rate = ((string)json ["requirement_enemy"]).Trim ();
		if (rate != string.Empty) {
			var s = rate.Trim ().Split (new char [1] {','});
			var list = new List<int> ();
			for (int i = 0; i < s.Length; i++) {
				// Empty pieces are skipped, so "3,,5," gives {3,5}. int.Parse accepts surrounding
				// spaces, so "3, 5" also works, but non-numeric text throws FormatException.
				if (s [i] == null || s [i] == string.Empty)
					continue;
				list.Add (int.Parse (s [i]));
			}
			m_requirement_enemies = list.ToArray ();
		}
		
		m_animation = (int)json ["animation"];
		m_start_frame = (int)json ["start_frame"];

		m_drop_item_index = (int)json ["drop_item_index"];
	}
	public override void Dispose ()
	{
		base.Dispose ();
		// After Dispose, GetRequirementEnemies returns null.
		m_requirement_enemies = null;
	}
	public long GetId()
	{
		return m_id;
	}
	public int GetWaveId()
	{
		return m_wave_id;
	}
	public int GetEnterId()
	{
		return m_enter_id;
	}
	public int GetEnemyId()
	{
		return m_enemy_id;
	}
	public int GetSetingType()
	{
		return m_type;
	}
	public Vector3 GetPosition()
	{
		return m_position;
	}
	public int GetRequirement()
	{
		return m_requirement;
	}
	public float GetRequirementTime()
	{
		return m_requirement_time;
	}
	/// <summary>
	/// Returns the stored array itself, so changes made by the caller show up here. The result may
	/// be null when the list was empty.
	/// </summary>
	public int[] GetRequirementEnemies()
	{
		return m_requirement_enemies;
	}
	public int GetAnimation()
	{
		return m_animation;
	}
	public int GetStartFrame()
	{
		return m_start_frame;
	}
	
	public int GetDropItemIndex()
	{
		return m_drop_item_index;
	}
	
	// private methods
}
