/// <summary>
/// Cube categories; None is 0, so it is the default value of an unset field.
/// </summary>
public enum CubeCategory
{
    None,
    Chassis,
    Driving,
    Special,
    Hardware,
    Cosmetic
}
