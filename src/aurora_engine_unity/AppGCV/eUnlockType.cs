namespace AppGCV
{
	public enum eUnlockType
	{
		StageClear = 0,
		Stone = 1,
		Code = 5,
		Capter = 6,
		Purchase = 7,
		Default = 99,
	}
}
