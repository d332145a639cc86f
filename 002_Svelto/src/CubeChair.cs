using Framework.ES;
using UnityEngine;

/// <summary>
/// Placement check settings for the cube chair
/// </summary>
public sealed class CubeChair : MonoBehaviour, IComponent
{
	/// <summary>
	/// Max distance the hitray check travels ( used to check if the chair is near a cube )
	/// </summary>
	public float nearDistanceCheck;

	/// <summary>
	/// Max distance the hitray check travels ( used to check if the chair is far from a cube )
	/// </summary>
	public float farDistanceCheck;

	/// <summary>
	/// Cosine angle ( used to show error quads )
	/// </summary>
	public float cosineAngleCheck;
}
