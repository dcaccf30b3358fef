/*
 * Registers AppGachaEffectScene on initialization. It also exposes VOICE_SETTING_LIST, a
 * Unity-serialized list that pairs each gacha voice type with a name and a local flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppGachaEffectSceneSetting : aeSceneSettingBase
{
	[Serializable]
	public class GachaVoiceSetting {
		public AppGachaEffect.eGachaVoiceType TYPE;
		public string NAME;
		public bool IS_LOCAL;
	}
	public List<GachaVoiceSetting> VOICE_SETTING_LIST = new List<GachaVoiceSetting>();

	
	protected override void Initialize()
	{
		base.Initialize();

		var scene = new AppGachaEffectScene();
		aeSceneManager.GetInstance().RegistSceneClass( scene );
	}
}
