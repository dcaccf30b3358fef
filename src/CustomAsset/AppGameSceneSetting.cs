using UnityEngine;
using System;

public class AppGameSceneSetting : aeSceneSettingBase
{
	public enum eGameUI
	{
		BubleButton = 0,
		DeadLine,
		CharacterStatus,
		ResultClear,
		ResultGameOver,
		RemineOut,
		ReLoad,
		PauseWindow,
		DropItem,
		WeaponChange,
	}

	public const int PRIORITY_STAGE_MANAGER = 1000;
	public const int PRIORITY_ENEMY_MANAGER = 2000;
	public const int PRIORITY_APP_UI_MANAGER = 3000;
	public const int PRIORITY_WEAPON_MANAGER = 4000;
	public const int PRIORITY_SKILL_MANAGER = 5000;
	public const int PRIORITY_BUBLE_MANAGER = 6000;

	public const int PRIORITY_DROP_ITEM_MANAGER = 7000;

	public const int PAUSE_BUTTON_PAUSE_LEVEL = 14000;
	public const int CUTIN_PAUSE_LEVEL = 12000;
	public const int SKILL_MANAGER_PAUSE_LEVEL = 13000;

	public static readonly int[] PAUSE_LEVEL_LIST = new int[]
	{
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		15000,
		0, 
		0

	};

	private AsyncOperation m_acync;


	protected override void Initialize()
	{
		base.Initialize();
		this.m_acync = Resources.UnloadUnusedAssets();
	}

	void Update()
	{
		if (m_acync.isDone == true)
		{
#if !ANDROID_BUILD
			GC.Collect();
#endif
			//全部のアンロードが終了次いで、次シーンをセットアップ
			this.enabled = false;
			AppGameScene s = new AppGameScene();
			aeSceneManager.GetInstance().RegistSceneClass(s);
			return;
		}
	}
}
