/// <summary>
/// Model asset categories numbered from zero, from BG through Etc.
/// </summary>
public enum eModelAssetType
{
	BG = 0,
	Character,
	Attachment,
	Enemy,
	Etc,
}
