/*
 * Holds no data; it only passes disposal on to the base class.
 */
using UnityEngine;

public class AppUserStageGiveUp : aeBase
{	
	public AppUserStageGiveUp()
	{
	}
	
	override public void Dispose()
	{
		base.Dispose();
	}
}
