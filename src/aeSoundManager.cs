/*
 * Lazily creates one sound manager on the first call to GetBGM, GetSE, GetVoice or Execution. That
 * manager holds a master object named "__aeSound", passed to aeGameObject.DontDeleteOnLoad, and
 * one group per eGroup value, each created with that object. Execution steps every group once
 * through Exection. Release disposes the groups and deletes the master object, then clears the
 * instance, so the next accessor call builds everything anew.
 */
using UnityEngine;

public class aeSoundManager : aeBase
{
//****************************************************
// č`
//****************************************************
	//----------------------------------------------------
	// ŃéĄļŽ
	//----------------------------------------------------
	private enum eGroup
	{
		/// <summary>
		/// Values 0, 1 and 2 double as indices into m_groups, and Make's switch must have a case
		/// for each one.
		/// </summary>
		Bgm,
		Se,
		Voive,
	}

//****************************************************
// čē
//****************************************************
	private const string MASTER_OBJECT_NAME = "__aeSound";
	/// <summary>
	/// Public constant 1.0; each group passes its own MASTER_VOLUME_RATE to GetSoundDataSet.
	/// </summary>
	public const float MASTER_VOLUME_RATE = 1.0f;	// }X^[{?[NŚ

//****************************************************
// ?[Jē
//****************************************************
	private static aeSoundManager m_instance;

	/// <summary>
	/// Root GameObject shared by all groups; it is created in Make and deleted in Dispose.
	/// </summary>
	private GameObject		m_master_object;		// }X^[IuWFNg
	/// <summary>
	/// Indexed by eGroup value; null before Make and after Dispose.
	/// </summary>
	private aeSound.aeSoundGroupBase[]	m_groups;				// ŃéĄ

//****************************************************
// ?[Wbh
//****************************************************
//----------------------------------------------------
// ö_śÉćmķ
//----------------------------------------------------
	//---------------------------------------------
	// ¶¬
	//---------------------------------------------
	private static aeSoundManager GetInstance()
	{
		if(m_instance == null)
		{
			// The instance exists before Make runs, and Make then fills in the master object and
			// the groups.
			m_instance = new aeSoundManager();
			m_instance.Make();
		}

		return m_instance;
	}

	//---------------------------------------------
	// ū
	//---------------------------------------------
	public static void Release()
	{
		// With no instance it does nothing, so a second call has no effect.
		if(m_instance != null)
		{
			m_instance.Dispose();
		}
	}

	//-----------------------------------------------
	// đł?
	//-----------------------------------------------
	public override void Dispose()
	{
		//----------------------------------
		// ęČ÷ Jø
		//----------------------------------
		base.Dispose();

		//----------------------------------
		// ŃéĄ
		//----------------------------------
		if(m_groups != null)
		{
			// Each group is disposed before the master object is deleted, and the array is dropped
			// afterwards.
			for(int i=0; i<m_groups.Length; i++)
			{
				if(m_groups[i] != null)
				{
					m_groups[i].Dispose();
				}
			}
			m_groups = null;
		}
		
		//----------------------------------
		// }X^[Iuøðķ
		//----------------------------------
		if(m_master_object != null)
		{
			// The reference is cleared after deletion so that a later Make creates a new master
			// object.
			aeGameObject.Delete(m_master_object);
			m_master_object = null;
		}

		//----------------------------------
		// Į½É
		//----------------------------------
		m_instance = null;
	}

//----------------------------------------------------
// î\
//----------------------------------------------------
	private void Make()
	{
		//----------------------------------
		// }X^[őź
		//----------------------------------
		if(m_master_object == null)
		{
			m_master_object = aeGameObject.Create(MASTER_OBJECT_NAME);
			aeGameObject.DontDeleteOnLoad(m_master_object);
		}

		//----------------------------------
		// ŃéĄőź
		//----------------------------------
		if(m_groups == null)
		{
			// The length comes from the enum count, 3 here, so adding an eGroup member grows the
			// array, and each new member also needs a case in the switch below.
			m_groups = new aeSound.aeSoundGroupBase[System.Enum.GetValues(typeof(eGroup)).Length];
			for(int i=0; i<m_groups.Length; i++)
			{
				switch(i)
				{
					case (int)eGroup.Bgm:		m_groups[i] = new aeSound.aeSoundGroupBGM();	break;
					case (int)eGroup.Se:		m_groups[i] = new aeSound.aeSoundGroupSE();		break;
					case (int)eGroup.Voive:		m_groups[i] = new aeSound.aeSoundGroupVoice();	break;
				}

				// Create runs for each group right after it is constructed, passing the master
				// object.
				m_groups[i].Create(m_master_object);
			}
		}
	}

//----------------------------------------------------
// îń?[Wbh
//----------------------------------------------------
	//-----------------------------------------------
	// Jø¼æŹ č`Ä°ćŹ el
	//-----------------------------------------------
	private aeSound.aeSoundGroupBase GetSoundGroup(int index)
	{
		// index must be a valid slot, 0 to 2 here; the result is null only when the array or that
		// slot is null.
		return ((m_groups != null) && (m_groups[index] != null)) ? m_groups[index] : null;
	}

	//----------------------------------
	// BGM æŹ el
	//----------------------------------
	public static aeSound.aeSoundGroupBGM GetBGM()
	{
		aeSoundManager a_manager = GetInstance();
		aeSound.aeSoundGroupBase group = ((a_manager != null) ? a_manager.GetSoundGroup((int)eGroup.Bgm) : null);
		// The cast to aeSoundGroupBGM relies on Make placing that type in the Bgm slot.
		return (group != null) ? ((aeSound.aeSoundGroupBGM)group) : null;
	}

	//----------------------------------
	// SE æŹ el
	//----------------------------------
	public static aeSound.aeSoundGroupSE GetSE()
	{
		aeSoundManager a_manager = GetInstance();
		aeSound.aeSoundGroupBase group = ((a_manager != null) ? a_manager.GetSoundGroup((int)eGroup.Se) : null);
		// The cast relies on Make putting an aeSoundGroupSE in the Se slot.
		return (group != null) ? ((aeSound.aeSoundGroupSE)group) : null;
	}

	//----------------------------------
	// Voice æŹ el
	//----------------------------------
	public static aeSound.aeSoundGroupVoice GetVoice()
	{
		aeSoundManager a_manager = GetInstance();
		aeSound.aeSoundGroupBase group = ((a_manager != null) ? a_manager.GetSoundGroup((int)eGroup.Voive) : null);
		// The cast relies on Make putting an aeSoundGroupVoice in the Voive slot.
		return (group != null) ? ((aeSound.aeSoundGroupVoice)group) : null;
	}

//----------------------------------------------------
// X?
//----------------------------------------------------
	//-----------------------------------------------
	// ÓŽ
	//-----------------------------------------------
	public static void Execution()
	{
		// The first call builds the manager, so Execution can also be the point where it is
		// created.
		GetInstance().UpDate();
	}

	//--------------------------------------------
	// XV
	//--------------------------------------------
	public void UpDate()
	{
		if(m_groups != null)
		{
			for(int i=0; i<m_groups.Length; i++)
			{
				// Groups run in eGroup order, Bgm, Se, then Voive, once per call.
				m_groups[i].Exection();
			}
		}
	}
}
