/*
 * Registers a UI layer with camera and panel, sets camera depth 70 and root position, returns its
 * handle.
 */
using UnityEngine;

public class AppUIRootSecond : aeBase
{
	public static long GetHandleID()
	{
		long handle_id = aeLayerManager.Regist("__aeUIRootSecond", "__aeCamera2D", "__aeUIPanel");
		aeLayerManager.SetCameraDepth(handle_id, 70);
		aeLayerManager.SetRootPosition(handle_id, AppLayerSetting.UIROOT_SECOND_POSITION);

		return handle_id;
	}
}
