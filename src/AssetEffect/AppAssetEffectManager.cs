/*
 * A lazily created static singleton task that owns one effect controller and exposes its
 * operations as static methods. The first static call creates the instance, registers it with
 * aeObjectTaskManager and builds the pool. The task's per-frame Execution and PauseExecution both
 * advance the controller, and the pause hooks forward to each effect. The Regist overloads look up
 * effect data by file name through AppEffectAsset.GetEffect and return the controller's handle, or
 * -1.
 */
using UnityEngine;

public class AppAssetEffectManager : aeObjectTask
{
	/// <summary>
	/// Usable effect slots; the controller adds the two sentinels on top.
	/// </summary>
	private const uint CREATE_COUNT = 50;
	private static AppAssetEffectManager m_instance;
	private AppAssetEffectController m_controller;

	private AppAssetEffectManager()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, 60000);
		SetAutoDeleteFlg(false);
		m_controller = new AppAssetEffectController(CREATE_COUNT);
	}

	private static AppAssetEffectManager GetInstance()
	{
		if (m_instance == null)
		{
			// Construction also registers the task and builds the controller, so the first static
			// call of any kind does that work.
			m_instance = new AppAssetEffectManager();
		}
		return m_instance;
	}

	private static AppAssetEffectController GetController()
	{
		return GetInstance().m_controller;
	}

	public override void Release()
	{
		base.Release();

		// Called before the fields are cleared, so GetController still reaches this instance.
		// After Release, the next static call builds a fresh instance and pool.
		GetController().Dispose();

		if (m_controller != null) m_controller = null;

		if (m_instance != null) m_instance = null;
	}

	//////////////////////////////////////////////////////////////////////
	// 以下から関数
	//////////////////////////////////////////////////////////////////////
	public static int GetActiveCount()
	{
		return GetController().GetActiveCount();
	}

	// エフェクトの登録
	public static long Regist(string file_name)
	{
		// With no root object, the position is used in world space; a null effect asset gives -1.
		return GetController().Create(AppEffectAsset.GetEffect(file_name), null, Vector3.zero, Vector3.zero, Vector3.one, null);
	}

	public static long Regist(string file_name, GameObject root_object)
	{
		// The effect is parented to the first object under root_object whose name matches its
		// attach target, or placed in world space when none matches.
		return GetController().Create(AppEffectAsset.GetEffect(file_name), root_object, Vector3.zero, Vector3.zero, Vector3.one, null);
	}

	public static long Regist(string file_name, Vector3 position, Vector3 rotation, Vector3 scale)
	{
		return GetController().Create(AppEffectAsset.GetEffect(file_name), null, position, rotation, scale, null);
	}

	/// <summary>
	/// The callback runs when the effect is released, whether by deletion, eviction, life end or
	/// fade-out end.
	/// </summary>
	public static long Regist(string file_name, GameObject root_object, AppAssetEffectObject.CallBack release_call_back)
	{
		return GetController().Create(AppEffectAsset.GetEffect(file_name), root_object, Vector3.zero, Vector3.zero, Vector3.one, release_call_back);
	}

	public static long Regist(string file_name, Vector3 position, Vector3 rotation, Vector3 scale, AppAssetEffectObject.CallBack release_call_back)
	{
		return GetController().Create(AppEffectAsset.GetEffect(file_name), null, position, rotation, scale, release_call_back);
	}

	// エフェクトの削除
	public static void Delete(long handle_id)
	{
		GetController().Delete(handle_id);
	}

	public static void Delete()
	{
		// Clears every slot and restarts handle numbering at 0.
		GetController().Delete();
	}

	public static void OnChangeScene()
	{
		// Removes only auto-delete effects and drops cached billboard targets.
		GetController().OnChangeScene();
	}

	public override void Execution()
	{
		base.Execution();
		GetController().Execution();
	}

	public override void PauseExecution()
	{
		base.PauseExecution();
		// During a pause, the same update runs; an effect with its Pause flag set only stops its
		// life countdown, while fades and billboarding continue.
		GetController().Execution();
	}

	public override void InitializeProcess()
	{
		base.InitializeProcess();
	}

	public override void PauseInitializeProcess()
	{
		base.PauseInitializeProcess();
		// Each effect is paused only when its data's pause level is below the task manager's
		// current pause value.
		GetController().PauseInitializeProcess();
	}

	public override void PauseTerminateProcess()
	{
		base.PauseTerminateProcess();
		GetController().PauseTerminateProcess();
	}

    // マテリアルプロパティの色情報を設定
    public static void SetColor(long handle_id, Color color)
    {
        // Passes string.Empty as the material name filter, and what that selects is left to
        // aeMaterial; the other name-less overloads do the same.
        SetColor(handle_id, color, string.Empty);
    }
    public static void SetColor(long handle_id, Color color, string serch_material_name)
    {
        GetController().SetColor(handle_id, color, serch_material_name);
    }

    // マテリアルプロパティのアルファ値を取得
    public static float GetAlpha(long handle_id)
    {
        return GetAlpha(handle_id, string.Empty);
    }
    public static float GetAlpha(long handle_id, string serch_material_name)
    {
        return GetController().GetAlpha(handle_id, serch_material_name);
    }

    // マテリアルプロパティーのアルファ値を設定
	public static void SetAlpha(long handle_id, float alpha)
    {
		SetAlpha(handle_id, alpha, string.Empty);
    }
	public static void SetAlpha(long handle_id, float alpha, string serch_material_name)
	{
		GetController().SetAlpha(handle_id, alpha, serch_material_name);
	}

    // エフェクトのフェードイン処理
    public static void FadeIn(long handle_id, float time, float start_alpha, float end_alpha)
    {
        FadeIn(handle_id, time, start_alpha, end_alpha, string.Empty);
    }
    public static void FadeIn(long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        GetController().FadeIn(handle_id, time, start_alpha, end_alpha, serch_material_name);
    }

    // エフェクトのフェードアウト処理
    public static void FadeOut(long handle_id, float time, float start_alpha, float end_alpha)
    {
        FadeOut(handle_id, time, start_alpha, end_alpha, string.Empty);
    }
    public static void FadeOut(long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        GetController().FadeOut(handle_id, time, start_alpha, end_alpha, serch_material_name);
    }

    // エフェクトのフェード処理を強制停止
    public static void FadeStop(long handle_id)
    {
        GetController().FadeStop(handle_id);
    }

    // エフェクトのフェードイン処理が実行中かどうか調べる
    public static bool IsFadeIn(long handle_id)
    {
        return GetController().IsFadeIn(handle_id);
    }

    // エフェクトのフェードアウト処理が実行中かどうか調べる
    public static bool IsFadeOut(long handle_id)
    {
        return GetController().IsFadeOut(handle_id);
    }
}
