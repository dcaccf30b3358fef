/*
 * Holds a single public IS_RECORD flag and no other logic.
 */
using UnityEngine;

public class AppCardPictureBookData : aeBase
{
	public bool IS_RECORD;
}
