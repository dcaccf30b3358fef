/// <summary>
/// Character model parts numbered from zero: Body, Face, Hair and Shadow.
/// </summary>
public enum eCharacterModelType
{
	Body = 0,
	Face,
	Hair,
	Shadow,
}
