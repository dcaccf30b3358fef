/*
 * Holds the bounds of a popup's content area; AppPopUpWindow reads them.
 */
using UnityEngine;

public class AppWindowRectComponent : aeMonoBehaviourBase
{
	/// <summary>ウィンドウのコンテンツ領域のrect</summary>
	public Bounds RECT;
}
