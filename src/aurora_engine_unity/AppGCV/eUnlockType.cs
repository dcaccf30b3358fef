/*
 * Unlock conditions; Normal aliases StageClear, and the values have gaps.
 */
namespace AppGCV
{
	public enum eUnlockType
	{
		StageClear = 0,
		Normal = StageClear,	// メインストーリー(ステージクリア)解放
		Stone = 1,
		Code = 5,
		Capter = 6,
		Purchase = 7,
		Default = 99,
	}
}
