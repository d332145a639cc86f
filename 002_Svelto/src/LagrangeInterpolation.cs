/*
 * Evaluates at x the Lagrange polynomial through the points (xs[i], ys[i]), for floats, for
 * Vector3 values and for quaternions taken component by component. Mismatched or empty arrays give
 * a neutral result (0, Vector3.zero or Quaternion.identity), and a single point returns its own
 * value.
 */
using UnityEngine;

internal sealed class LagrangeInterpolation
{
    public LagrangeInterpolation()
    {
    }

    public static float InterpolateFloat(float[] xs, float[] ys, float x)
    {
        if(xs.Length != ys.Length)
        {
            return 0f;
        }

        int count = xs.Length;
        if(count <= 0)
        {
            return 0f;
        }

        if(count == 1)
        {
            return ys[0];
        }

        int k;
        float result, weight;
        float[] offsets = new float[count];
        for(k = 0; k < count; k++)
        {
            offsets[k] = x - xs[k];
        }

        // Each point's weight is the product of (x - xs[j]) / (xs[i] - xs[j]) over the other
        // points. For xs {0, 1}, ys {0, 2} and x 0.5, both weights are 0.5, giving 0 * 0.5 + 2 *
        // 0.5 = 1.
        result = 0f;
        int i;
        for(i = 0; i < count; i++)
        {
            weight = 1f;
            int j;
            for(j = 0; j < count; j++)
            {
                if(i != j)
                {
                    // Two equal x values would divide by zero, so the float version returns 0 for
                    // the whole result.
                    if(xs[i] == xs[j])
                    {
                        return 0f;
                    }

                    weight *= offsets[j] / (xs[i] - xs[j]);
                }
            }

            result += weight * ys[i];
        }

        return result;
    }

    public static Vector3 InterpolateVector3(float[] xs, Vector3[] ys, float x)
    {
        if(xs.Length != ys.Length)
        {
            return Vector3.zero;
        }

        int i;
        int j;
        int count = xs.Length;
        if(count <= 0)
        {
            return Vector3.zero;
        }

        if(count == 1)
        {
            return ys[0];
        }

        // The numerator and denominator are built separately and divided once per point, using the
        // same weight formula as InterpolateFloat.
        float numerator, denominator;
        Vector3 result;
        Vector3[] terms = new Vector3[count];
        for(i = 0; i < count; i++)
        {
            numerator = 1f;
            denominator = 1f;
            for(j = 0; j < count; j++)
            {
                if(i != j)
                {
                    numerator *= x - xs[j];
                    denominator *= xs[i] - xs[j];
                }
            }

            // The weights sum to 1 for any x, so if every ys value is the same, that value comes
            // back unchanged.
            float weight = numerator / denominator;
            terms[i] = weight * ys[i];
        }

        result = Vector3.zero;
        int index = 0;
        int length = terms.Length;
        while(index < length)
        {
            Vector3 term = terms[index];
            result += term;
            index += 1;
        }

        return result;
    }

    public static Quaternion InterpolateQuaternion(float[] xs, Quaternion[] ys, float x)
    {
        if(xs.Length != ys.Length)
        {
            return Quaternion.identity;
        }

        int i;
        int j;
        int count = xs.Length;
        if(count <= 0)
        {
            return Quaternion.identity;
        }

        if(count == 1)
        {
            return ys[0];
        }

        Quaternion[] terms = new Quaternion[count];
        float weight, numerator, denominator;
        for(i = 0; i < count; i++)
        {
            numerator = 1f;
            denominator = 1f;
            for(j = 0; j < count; j++)
            {
                if(i != j)
                {
                    numerator *= x - xs[j];
                    denominator *= xs[i] - xs[j];
                }
            }

            weight = numerator / denominator;
            terms[i].x = weight * ys[i].x;
            terms[i].y = weight * ys[i].y;
            terms[i].z = weight * ys[i].z;
            terms[i].w = weight * ys[i].w;
        }

        // The sum starts from the all-zero quaternion rather than identity because the weighted
        // terms are added component by component. The result is not normalized, so it is a unit
        // quaternion only if the weights happen to produce one.
        Quaternion result = new Quaternion(0f, 0f, 0f, 0f);
        int index = 0;
        int length = terms.Length;
        Quaternion term;
        while(index < length)
        {
            term = terms[index];
            result.x = result.x + term.x;
            result.y = result.y + term.y;
            result.z = result.z + term.z;
            result.w = result.w + term.w;
            index += 1;
        }

        return result;
    }
}
