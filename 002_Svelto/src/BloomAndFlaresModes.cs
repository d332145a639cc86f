/// <summary>
/// Three bloom and flare settings: HDROn is 0, HDROff is 1 and Off is 2.
/// </summary>
public enum BloomAndFlaresModes
{
		HDROn,
		HDROff,
		Off
}
