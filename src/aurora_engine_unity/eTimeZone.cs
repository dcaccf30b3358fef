/// <summary>
/// There are no explicit values, so DayTime is 0 and is the default.
/// </summary>
public enum eTimeZone
{
	DayTime,	//	日中
	Twilight,	//	夕方
	Night		//	夜
}
