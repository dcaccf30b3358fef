/*
 * On initialization, starts unloading unused resources and clears the asset bundle cache. Once the
 * unload is done, Update collects garbage, disables itself and registers the stage select scene.
 */
using UnityEngine;
using System;
public class AppStageSelectSceneSetting : aeSceneSettingBase {
	private AsyncOperation m_acync = null;
	// Use this for initialization
	protected override void Initialize()
	{
		base.Initialize ();
		m_acync = Resources.UnloadUnusedAssets();

		AppAssetBundleCache.DeleteAllAssetBundle(true);
	}

	void Update()
	{
		if (m_acync.isDone)
		{
			GC.Collect();
			enabled = false;
			AppStageSelectScene select_scene = new AppStageSelectScene();
            aeSceneManager.GetInstance().RegistSceneClass(select_scene);
		}
	}
}
