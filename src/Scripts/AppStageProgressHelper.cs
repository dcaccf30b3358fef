public class AppStageProgressHelper : aeBase
{
	public const int TUTORIAL_STAGE_ID = 101;
	public const int TUTORIAL_AREA_ID = 1;

	public enum eChapterProgress
	{
		New,
		Clear,
		None
	}

	public static bool IsAreaOpen(int id)
	{
		var progress = AppMaster.GetStagesProgress();
		for (var i = 0; i < progress[id].Count; i++)
		{
			if (progress[id][i].GetClearStatus() != AppMasterStageProgress.eStageClearStatus.Lock)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsStageOpen(int area_id, int stage_id)
	{
		var progress = AppMaster.GetStagesProgress();
		for (var i = 0; i < progress[area_id].Count; i++)
		{
			if (progress[area_id][i].GetStageID() == stage_id)
			{
				return progress[area_id][i].GetClearStatus() != AppMasterStageProgress.eStageClearStatus.Lock;
			}
		}
		return false;
	}

	public static AppMasterStageProgress.eStageClearStatus GetClearStatus(int area_id, int stage_id)
	{
		var progress = AppMaster.GetStagesProgress();
		for (var i = 0; i < progress[area_id].Count; i++)
		{
			if (progress[area_id][i].GetStageID() == stage_id)
			{
				return progress[area_id][i].GetClearStatus();
			}
		}
		return AppMasterStageProgress.eStageClearStatus.Lock;
	}

	public static eChapterProgress GetChapterProgress(int area_id)
	{
		var stage_progress = AppMaster.GetStagesProgress()[area_id];
		var clear_count = 0;
		var none_count = 0;
		for (var i = 0; i < stage_progress.Count; i++)
		{
			var status = stage_progress[i].GetClearStatus();
			switch (status)
			{
				default: break;
				case AppMasterStageProgress.eStageClearStatus.None: none_count++; break;
				case AppMasterStageProgress.eStageClearStatus.Clear:
				case AppMasterStageProgress.eStageClearStatus.Complete: clear_count++; break;
			}
		}
		if (clear_count == stage_progress.Count)
		{
			return eChapterProgress.Clear;
		}
		if (clear_count > 0 || none_count > 0)
		{
			return eChapterProgress.None;
		}
		return eChapterProgress.New;
	}

	public static bool IsTutorialEnded()
	{
		var status = GetClearStatus(TUTORIAL_AREA_ID, TUTORIAL_STAGE_ID);
		return status != AppMasterStageProgress.eStageClearStatus.Lock && status != AppMasterStageProgress.eStageClearStatus.None;
	}
}
