/*
 * Models one task as a state machine that outside code drives: a status of Load, Normal or Pause,
 * plus bit flags in a single aeFlag that record which lifecycle steps have run. Hook methods come
 * in load, normal and pause groups (initialize, pre, main, post and terminate, with matching debug
 * hooks), and GetNowStatus says which group applies. SetStatus raises HasStatusChanged on every
 * change, and that flag stays up until StatusChangeProcessFinished is called. Loading ends through
 * LoadCompleted, which moves the task to Normal, while Pause and Resume save and restore the
 * status around a pause. Ids, links and priority are plain stored values; only the id is used
 * here, by UnRegistFromManager.
 */
using UnityEngine;

//#####################################
// ŅÓ
// ¶ ÷Để łŪČ½Ālīķ Ü·B
// 
// easy et task
//#####################################
//#####################################
// Ņ
//#####################################
public class aeObjectTask : aeBase
{
//**********************************************************
// č`
//**********************************************************
	//--------------------------------------
	// ŅÓ ø
	//--------------------------------------
	public enum eTaskStatus
	{
		Wait,
		/// <summary>
		/// Starting status after Clean and the one the load hooks belong to; LoadCompleted moves
		/// the task from it to Normal.
		/// </summary>
		Load,
		/// <summary>
		/// Reached through LoadCompleted, or through Resume when Normal was the status saved by
		/// Pause.
		/// </summary>
		Normal,
		/// <summary>
		/// Set by Pause; Resume replaces it with the status saved in m_resume_status.
		/// </summary>
		Pause,
	}

	//----------------------------
	// Ņ ķ
	//----------------------------
	private enum eTaskFlg
	{
		/// <summary>
		/// Each member's integer value is the bit index used in m_flg, so these name independent
		/// bits rather than states, and any number of them can be on at once.
		/// </summary>
		AutoDelete,
		HasLoadProcess,
		HasStatusChanged,
		HasInitialized,
		HasLoaded,
		HasLoadInitialized,
		HasLoadTerminated,
		IsPause,
		HasPauseInitialized,
		HasNormalInitialized,
	}

//**********************************************************
// čē
//**********************************************************
	private const int DEFAULT_TASK_ID = -1;
	/// <summary>
	/// -1 marks an unset priority, as DEFAULT_TASK_ID does for the id and both links; Clean does
	/// not reset these fields, so they keep whatever SetTaskId, SetPriority and the link setters
	/// last stored.
	/// </summary>
	private const int DEFAULT_PROORITY = -1;

//**********************************************************
// ?[Jē
//**********************************************************
	int m_pause_level = 0;
	int m_task_id = DEFAULT_TASK_ID;
	int m_priority = DEFAULT_PROORITY;
	int m_next_task_id = DEFAULT_TASK_ID;
	int m_prev_task_id = DEFAULT_TASK_ID;
	aeFlag m_flg = new aeFlag();
	aeSpeedRate.eType m_speed_type = aeSpeedRate.eType.Anything;
	/// <summary>
	/// Now and old both start at Load and change only in SetStatus and Clean, so old always holds
	/// the status that was in force before the latest SetStatus.
	/// </summary>
	eTaskStatus m_now_status = eTaskStatus.Load;
	eTaskStatus m_old_status = eTaskStatus.Load;
	/// <summary>
	/// Status that Resume returns to; it is written only when Pause is called on a task that is not
	/// already paused.
	/// </summary>
	eTaskStatus m_resume_status = eTaskStatus.Load;

//**********************************************************
// ?[Wbh
//**********************************************************
//----------------------------------------------------------
// đ/üü
//----------------------------------------------------------
	//----------------------------------------------
	// ¶¬
	//----------------------------------------------
	public aeObjectTask(){ Clean(); }

	//---------------------------------------
	// Ķ®
	//---------------------------------------
	public virtual void Initialize()
	{
		// Sets only the HasInitialized bit and leaves the status alone, so a fresh task still
		// reads Load; an override that skips base leaves HasInitialized false.
		m_flg.On((int)eTaskFlg.HasInitialized);
	}

	//----------------------------
	// ŁÖ
	//----------------------------
	public virtual void Clean()
	{
		// Clearing first and then raising AutoDelete gives a fixed baseline in which every other
		// bit is off, including HasLoadProcess, IsPause and HasStatusChanged. The constructor
		// calls this virtual method, so an override runs there before the derived constructor
		// body.
		m_flg.Clear();
		m_flg.On((int)eTaskFlg.AutoDelete); // Åt]ķąķstOæø·éIø
		// Both now and old return to Load; ids, links, priority and m_resume_status are left
		// unchanged.
		m_now_status = eTaskStatus.Load;
		m_old_status = eTaskStatus.Load;
		m_pause_level = 0;
		m_speed_type = aeSpeedRate.eType.Anything;
	}

//**********************************************************
// Ņt?böŚÉ Åü
//**********************************************************
	//------------------------------------------
	// Åt] ÛæŚé is[høĘé
	//------------------------------------------
	public bool GetAutoDeleteFlg()
	{
		return m_flg.IsOn((int)eTaskFlg.AutoDelete);
	}

	//------------------------------------------
	// Åt] ÛæŚé is[højĻéÄ"Áø
	//------------------------------------------
	public void SetAutoDeleteFlg(bool auto_delete_flg)
	{
		m_flg.Set((int)eTaskFlg.AutoDelete, auto_delete_flg);
	}

	//-------------------------------------
	// [h ZX züŢŹĆĀÝź
	//-------------------------------------
	public bool GetHasLoadProcess()
	{
		// Off after Clean; LoadInitializeProcess reads this to decide whether loading finishes
		// inside that same call.
		return m_flg.IsOn((int)eTaskFlg.HasLoadProcess);
	}

	//-------------------------------------
	// [h ZX M
	//-------------------------------------
	public void SetHasLoadProcess(bool has_load_process)
	{
		// Set this to true before LoadInitializeProcess runs when loading takes several steps; the
		// task then stays in Load until LoadCompleted is called. With it false, the task moves to
		// Normal during LoadInitializeProcess.
		m_flg.Set((int)eTaskFlg.HasLoadProcess, has_load_process);
	}

	//-------------------------------------
	// Ķ®ŅŚ ķæźǶé
	//-------------------------------------
	public bool HasInitialized()
	{
		return m_flg.IsOn((int)eTaskFlg.HasInitialized);
	}

	//-------------------------------------
	// [hŅŚ ķæźǶé
	//-------------------------------------
	public bool HasLoaded()
	{
		return m_flg.IsOn((int)eTaskFlg.HasLoaded);
	}

	//-------------------------------------
	// [hŽ ķæźǶé
	//-------------------------------------
	public bool HasLoadInitialized()
	{
		return m_flg.IsOn((int)eTaskFlg.HasLoadInitialized);
	}

	//-------------------------------------
	// ź
	//-------------------------------------
	public bool IsPause()
	{
		// Reads the IsPause bit, which stays on through repeated Pause calls until a single Resume
		// clears it.
		return m_flg.IsOn((int)eTaskFlg.IsPause);
	}

	//------------------------------------
	// ź üĶ®ŅŚ ķæźǶé
	//------------------------------------
	public bool HasPauseInitialized()
	{
		return m_flg.IsOn((int)eTaskFlg.HasPauseInitialized);
	}

	//-------------------------------------
	// [hŪ ķæźǶé
	//-------------------------------------
	public bool HasLoadTerminated()
	{
		return m_flg.IsOn((int)eTaskFlg.HasLoadTerminated);
	}

	//-------------------------------------
	// üķŅ
	//-------------------------------------
	public bool HasNormalInitialized()
	{
		// On from InitializeProcess until TerminateProcess, so it tells whether the normal phase
		// has been set up and not yet torn down.
		return m_flg.IsOn((int)eTaskFlg.HasNormalInitialized);
	}

	//----------------------------
	// Ņ_ ū_[X¶æ
	//----------------------------
	public eTaskStatus GetNowStatus()
	{
		return m_now_status;
	}

	//----------------------------
	// Ņ_ꊟ_[X¶æ
	//----------------------------
	public eTaskStatus GetOldStatus(){ return m_old_status; }

	//------------------------------------------------
	// Ņ_ü é©mF
	//	_ü©run£²Ä@Č.
	//------------------------------------------------
	public bool HasStatusChanged(){ return m_flg.IsOn(((int)eTaskFlg.HasStatusChanged)); }

	//------------------------------
	// miņæ¶Ś
	//------------------------------
	public void SetPrevTaskId(int prev_task_id){ m_prev_task_id = prev_task_id; }

	//------------------------------
	// mæ¶Ś
	//------------------------------
	public int GetPrevTaskId(){ return m_prev_task_id; }

	//------------------------------
	// Ģmūæ¶Ś
	//------------------------------
	public void SetNextTaskId(int next_task_id){ m_next_task_id = next_task_id; }

	//------------------------------
	// ģmæ¶Ś
	//------------------------------
	public int GetNextTaskId(){ return m_next_task_id; }

	//-------------------------------
	// ŅIDüÝ 
	//-------------------------------
	public void SetTaskId(int task_id){ m_task_id = task_id; }

	//------------------------------
	// Ņ ID¶æ
	//------------------------------
	public int GetTaskId(){ return m_task_id; }

	//------------------------------
	// ŅD? üÝ
	//------------------------------
	public void SetPriority(int priority){ m_priority = priority; }

	//------------------------------
	// Ņ D? ¶æ
	//------------------------------
	public int GetPriority(){ return m_priority; }

	//------------------------------
	// ź x üÝ
	//------------------------------
	public void SetPauseLv(int pause_level){ m_pause_level = pause_level; }

	//-----------------------------
	// ź x ¶æ
	//-----------------------------
	public int GetPauseLv(){ return m_pause_level; }

	//------------------------------
	// ¬x± üÝ
	//------------------------------------------------------------------
	public void SetSpeedType(aeSpeedRate.eType type){ m_speed_type = type; }

	//------------------------------
	// ¬x± ¶æ
	//------------------------------------------------------------------
	public aeSpeedRate.eType GetSpeedType(){ return m_speed_type; }

//**********************************************************
// ś_
//**********************************************************
	//------------------------------------------------
	// Ņ_üÝ
	//	Û\Äų_ü╚¬É▌Ę½ĶȦĮ╽╚é║üAĶ╚Ę
	//	fobOŪn·éĮßCȦé
	//------------------------------------------------
	private void SetStatus(eTaskStatus status)
	{
		// Old is captured before now is overwritten; for example, LoadCompleted from Load gives
		// old Load and now Normal.
		m_old_status = m_now_status;
		m_now_status = status;

		// Raised even when the new status equals the current one, so a second Pause still reports
		// a change; only StatusChangeProcessFinished or Clean lowers it.
		m_flg.On((int)eTaskFlg.HasStatusChanged);
	}

//**********************************************************
// HJe?[VŖ
//**********************************************************
	public string GetTaskName()
	{
		return string.Empty;
	}

	public void SetTaskName(string task_name)
	{
	}

//**********************************************************
// [hŅŪÅi³j
//**********************************************************
	//----------------------------------------------
	// z[hŽ
	//----------------------------------------------
	public virtual void LoadInitializeProcess()
	{
		//-----------------------------------
		// Ņ zÉūsµ½É nscoe
		//-----------------------------------
		m_flg.On((int)eTaskFlg.HasLoadInitialized);

		//-----------------------------------
		// z[hȤÄpøĪé Šē æŹ ōÅücsø
		//-----------------------------------
		if(!m_flg.IsOn((int)eTaskFlg.HasLoadProcess))
		{
			// With no load process, the load phase ends in this same call: HasLoaded goes on and
			// the status becomes Normal. An override that calls base and then expects to still be
			// in Load will not be.
			LoadCompleted();
		}
	}

	//----------------------
	// ·OæÛŽ
	//----------------------
	public virtual void PreLoadExecution()
	{
	}
	
	//----------------------
	// æÛŽ
	//----------------------
	public virtual void LoadExecution()
	{
	}
	
	//----------------------
	// P½iŹÆøĪéŽ
	//----------------------
	public virtual void PostLoadExecution()
	{
	}

	//-----------------------------------
	// Ņŀ Ō“öe
	//-----------------------------------
	public virtual void LoadTerminateProcess()
	{
		//-----------------------------------
		// Ņ zÉūsµ½É nscoe
		//-----------------------------------
		m_flg.On((int)eTaskFlg.HasLoadTerminated);
	}

//**********************************************************
// HScoeŅŪÅøą
//**********************************************************
	//------------------------------------------
	// ŅŚ źöe
	//------------------------------------------
	public virtual void InitializeProcess()
	{
		// Overrides need to call base, or HasNormalInitialized stays off.
		m_flg.On((int)eTaskFlg.HasNormalInitialized);
	}

	//------------------------
	// ·OæÛŽ
	//------------------------
	public virtual void PreExecution()
	{
	}

	//------------------------
	// æÛŽ
	//------------------------
	public virtual void Execution()
	{
	}

	//------------------------
	// P½i
	//------------------------
	public virtual void PostExecution()
	{
	}

	//----------------------------
	// ŅŚ Ōöe
	//----------------------------
	public virtual void TerminateProcess()
	{
		// Clearing the bit makes HasNormalInitialized read false after teardown, so a later
		// InitializeProcess call starts from the same state as the first one.
		m_flg.Off((int)eTaskFlg.HasNormalInitialized);
	}

//**********************************************************
// HźÖÅüsbt@
//**********************************************************
	//------------------------------
	// źŚ źöe
	//------------------------------
	public virtual void PauseInitializeProcess()
	{
		// Pause counterpart of InitializeProcess; the bit stays on until PauseTerminateProcess
		// clears it.
		m_flg.On((int)eTaskFlg.HasPauseInitialized);
	}

	//--------------------------
	// ·OæźÖ
	//--------------------------
	public virtual void PrePauseExecution()
	{
	}

	//--------------------------
	// źÖ
	//--------------------------
	public virtual void PauseExecution()
	{
	}

	//--------------------------
	// P½iźŅÖ
	//--------------------------
	public virtual void PostPauseExecution()
	{
	}

	//-------------------------------
	// źŚ Ōöe
	//-------------------------------
	public virtual void PauseTerminateProcess()
	{
		// Clears HasPauseInitialized so the next pause phase starts with it off.
		m_flg.Off((int)eTaskFlg.HasPauseInitialized);
	}

//**********************************************************
// ŅŚźÖŚ?[Jē
//**********************************************************
//--------------------------------------
// ź é
//--------------------------------------
	public void Pause()
	{
		// Only the first Pause records the status to return to; saving on a repeat would store
		// Pause itself, and Resume could never leave it. Example: Normal, then Pause, then Pause
		// keeps Normal as the resume status, while now and old both read Pause.
		if(!m_flg.IsOn((int)eTaskFlg.IsPause)) m_resume_status = m_now_status;
		m_flg.On((int)eTaskFlg.IsPause);
		SetStatus(eTaskStatus.Pause);
	}

//--------------------------------------
// źŚķŅ
//--------------------------------------
	public void Resume()
	{
		// Resume on a task that is not paused returns at once, so a stale m_resume_status never
		// overwrites the current status.
		if(!m_flg.IsOn((int)eTaskFlg.IsPause)) return;
		m_flg.Off((int)eTaskFlg.IsPause);
		// Restores the status saved by the first Pause, for example Load if the task was paused
		// while loading, and raises HasStatusChanged again.
		SetStatus(m_resume_status);
	}

//**********************************************************
// āiArvrbæn
//**********************************************************
	//-------------------------
	// ¬² SNbÖńBXši¹÷όÝ
	//-------------------------
	public virtual void ApplicationSleepProcess(){}

	//-------------------------
	// Žū×öĖ SNbÖńBXši¹÷όÝ
	//-------------------------
	public virtual void ApplicationBecomeProcess(){}

//**********************************************************
// Ļ°čeų
//**********************************************************
	//-------------------------------
	// ŅŚ _üÅĢķ±Žī iü nšža{[IŻźé
	//-------------------------------
	public void StatusChangeProcessFinished()
	{
		// Call this after the new status has been handled; until then HasStatusChanged keeps
		// reporting true.
		m_flg.Off((int)eTaskFlg.HasStatusChanged);
	}

	//-------------------------------
	// [hŪ
	//-------------------------------
	public void LoadCompleted()
	{
		// HasLoaded is set before the switch to Normal, and neither step checks the current
		// status.
		m_flg.On((int)eTaskFlg.HasLoaded);
		SetStatus(eTaskStatus.Normal);
	}

//**********************************************************
// IŻäČé
//**********************************************************

	//------------------------------------
	// Ź¹āüÝŅüÅüīĮ·
	//------------------------------------
	public bool UnRegistFromManager()
	{
		// Gets the aeObjectTaskManager singleton, asks it to unregister this task by m_task_id and
		// returns its result; a task whose id was never set passes DEFAULT_TASK_ID, which is -1.
		return aeObjectTaskManager.GetInstance().UnRegist(m_task_id);
	}

	//-----------------------------------------
	// ķŅ
	//-----------------------------------------
	public virtual void Release(){}		// „eŹ Ynscę üæŚé

//**********************************************************
// fobOź?Jē
//**********************************************************
//---------------------------
// Jeöe
//---------------------------
	//----------------------------
	// ·OæÛŽ
	//----------------------------
	public virtual void DebugPreLoadExecution(){}
	
	//----------------------------
	// æÛŽ
	//----------------------------
	public virtual void DebugLoadExecution(){}
	
	//----------------------------
	// P½iŹÆøĪéŽ
	//----------------------------
	public virtual void DebugPostLoadExecution(){}

	//------------------------
	// ·OæÛŽ
	//------------------------
	public virtual void DebugPreExecution(){}

	//------------------------
	// æÛŽ
	//------------------------
	public virtual void DebugExecution(){}

	//------------------------
	// P½i
	//------------------------
	public virtual void DebugPostExecution(){}

	//--------------------------
	// ·OæźÖ
	//--------------------------
	public virtual void DebugPrePauseExecution(){}

	//--------------------------
	// źÖ
	//--------------------------
	public virtual void DebugPauseExecution(){}

	//--------------------------
	// P½iźŅÖ
	//--------------------------
	public virtual void DebugPostPauseExecution(){}
}
