/// <summary>
/// Animation asset kinds: Body is 0, Face is 1 and Transform is 2.
/// </summary>
public enum eAnimationAssetType
{
	Body = 0,
	Face,
	Transform,
}
