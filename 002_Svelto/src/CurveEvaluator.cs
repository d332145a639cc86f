/*
 * Maps how far a value lies within a range to a 0..1 weight along one of several falloff or growth
 * curves. The curves that need a square root use a bit-level approximation.
 */
using UnityEngine;

internal sealed class CurveEvaluator {
    public CurveEvaluator() {
    }
    public static float Evaluate(float value, float range, InterpollationCurve curveType) {
        // A zero range is treated as 1 to avoid dividing by zero, and the sign of value is
        // dropped. Example: value 5 with range 10 gives clamp 0.5, so InverseLinear gives 0.5,
        // InverseSquare 0.75 and Square 0.25.
        if (range == 0f) {
            range = 1f;
        }
        float clamp = Mathf.Clamp01(Mathf.Abs(value / range));
        InterpollationCurve curve = curveType;
        switch (curve) {
        case InterpollationCurve.InverseLinear:
            return 1f - clamp;
        case InterpollationCurve.InverseSine:
            return Mathf.Cos(clamp * 1.5707964f);
        case InterpollationCurve.InverseSquare:
            return 1f - clamp * clamp;
        case InterpollationCurve.SharpInverseSquare:
            return ApproximateSqrt(1f - clamp * clamp);
        case InterpollationCurve.Linear:
            return clamp;
        case InterpollationCurve.Square:
            return clamp * clamp;
        case InterpollationCurve.FastIncrease:
            return ApproximateSqrt(1f - (clamp - 1f) * (clamp - 1f));
        default:
            return 0f;
        }
    }
    private static float ApproximateSqrt(float value) {
        // Zero returns early because the bit arithmetic would turn 0 into a tiny positive number.
        if (value == 0f) {
            return 0f;
        }
        FloatBits tmp;
        tmp.IntBits = 0;
        tmp.FloatValue = value;
        // Roughly halves the IEEE 754 exponent: subtracting 2^23, shifting right and adding 2^29
        // halves the value's log2. Example: 0.75 comes out as 0.875, where the true root is 0.866.
        tmp.IntBits -= 8388608;
        tmp.IntBits >>= 1;
        tmp.IntBits += 536870912;
        return tmp.FloatValue;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct FloatBits {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public float FloatValue;
        [System.Runtime.InteropServices.FieldOffset(0)]
        public int IntBits;
    }
}
