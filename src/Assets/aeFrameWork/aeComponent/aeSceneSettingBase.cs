/*
 * MonoBehaviour whose Start runs an overridable Initialize; the base version only calls
 * aeApplicationManager.Instance().
 */
using UnityEngine;

public class aeSceneSettingBase : aeMonoBehaviourBase
{
	protected void Start()
	{
		Initialize();
	}
	
	protected virtual void Initialize()
	{
		aeApplicationManager.Instance();
	}
}
