/// <summary>
/// Holds one mutable cube category, which starts as Chassis.
/// </summary>
internal sealed class CategoryHolder
{
	public CubeCategory Category = CubeCategory.Chassis;
}
