/// <summary>
/// Seven curve shapes, from InverseLinear at 0 through FastIncrease at 6.
/// </summary>
public enum InterpollationCurve {
  InverseLinear,
  InverseSine,
  InverseSquare,
  SharpInverseSquare,
  Linear,
  Square,
  FastIncrease
}
