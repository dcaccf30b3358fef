/// <summary>
/// Sound asset kinds numbered from zero: BGM, SE and Voice.
/// </summary>
public enum eSoundAssetType
{
	BGM = 0,
	SE,
	Voice,	
}
