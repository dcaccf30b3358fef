/// <summary>
/// Effect asset kinds numbered from zero: Particle, Material and Model.
/// </summary>
public enum eEffectAssetType
{
	Particle = 0,
	Material,
	Model,
}
