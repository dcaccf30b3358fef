/// <summary>
/// Result callbacks for a stage request: success, optionally with clear data, or an error string.
/// </summary>
public interface AppStageRequestInterface
{
	void OnSuccess();
	void OnSuccess(AppUserStageClear stage_data);
	void OnError(string error);
}
