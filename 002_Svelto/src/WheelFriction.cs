/*
 * A wheel's grip: forward and sideways friction curves at low and at high speed. A curve asked
 * for is the blend of the two by the traction control amount (0 low speed, 1 high speed), its
 * stiffness scaled by the surface's friction.
 */
using UnityEngine;

internal sealed class WheelFriction
{
    public WheelFrictionCurve forwardLowSpeed;
    public WheelFrictionCurve forwardHighSpeed;
    public WheelFrictionCurve sidewaysLowSpeed;
    public WheelFrictionCurve sidewaysHighSpeed;

    public WheelFrictionCurve GetForwardWheelFrictionCurve(float surfaceFriction, float tractionControl)
    {
        return Blend(forwardLowSpeed, forwardHighSpeed, surfaceFriction, tractionControl);
    }

    public WheelFrictionCurve GetSidewaysWheelFrictionCurve(float surfaceFriction, float tractionControl)
    {
        return Blend(sidewaysLowSpeed, sidewaysHighSpeed, surfaceFriction, tractionControl);
    }

    static WheelFrictionCurve Blend(WheelFrictionCurve low, WheelFrictionCurve high, float surfaceFriction, float t)
    {
        WheelFrictionCurve curve = new WheelFrictionCurve();
        curve.extremumSlip = Mathf.Lerp(low.extremumSlip, high.extremumSlip, t);
        curve.extremumValue = Mathf.Lerp(low.extremumValue, high.extremumValue, t);
        curve.asymptoteSlip = Mathf.Lerp(low.asymptoteSlip, high.asymptoteSlip, t);
        curve.asymptoteValue = Mathf.Lerp(low.asymptoteValue, high.asymptoteValue, t);
        curve.stiffness = Mathf.Lerp(low.stiffness, high.stiffness, t) * surfaceFriction;
        return curve;
    }
}
