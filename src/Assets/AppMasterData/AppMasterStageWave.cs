/*
 * Holds one wave's master data, read once from JSON: a turn id, a wave id, a normal or boss type,
 * and a spawn position and angle. The getters return the stored values.
 */
using UnityEngine;

public class AppMasterStageWave : aeBase
{
	// flags

	// properties
	private int m_turn;
	private int m_wave_id;
	private AppMasterStageWave.eWaveType m_type;
	private Vector3 m_position;
	private Vector3 m_angle;
	
	// const
	public enum eWaveType{
		NormalWave,
		BossWave,
	};
	// public operator
	public AppMasterStageWave (aeJson.aeJsonData json)
	{
		// param
		m_turn = (int)json ["route"];
		// The turn id is filled from the "route" key in the JSON, not from a key named "turn".
		m_wave_id = (int)json ["wave_id"];
		m_position = new Vector3 ((float)(double)json ["position_x"], (float)(double)json ["position_y"], (float)(double)json ["position_z"]);
		m_angle = new Vector3 ((float)(double)json ["angle_x"], (float)(double)json ["angle_y"], (float)(double)json ["angle_z"]);
		// The type arrives as an integer: 0 is NormalWave and 1 is BossWave.
		m_type = (eWaveType)(int)json ["type"];
	}
	public override void Dispose ()
	{
		base.Dispose ();
	}
	public int GetTurnId()
	{
		return m_turn;
	}
	public int GetWaveId()
	{
		return m_wave_id;
	}
	public eWaveType GetWaveType()
	{
		return m_type;
	}
	public Vector3 GetPosition()
	{
		return m_position;
	}
	public Vector3 GetAngle()
	{
		return m_angle;
	}
	// private methods
}
