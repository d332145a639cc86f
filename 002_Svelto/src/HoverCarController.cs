/*
 * Drives a wheeled machine's Unity WheelColliders each tick from the forward and horizontal axes
 * of an IMachineControl. Initialize gathers the rigidbody and the wheel, hover-blade and aerofoil
 * components under the machine, then registers with the ticker. Tick runs cleanup, motor torque,
 * steering, traction control and load sensitivity in that order. CleanupWheels refreshes
 * tractionControlAmount, a 0 to 1 speed ratio that the later steps use to blend assist, steering
 * limits, torque and friction; after a countdown it also recomputes per-wheel torque averages and
 * suspension springs. Tuning values are public statics shared by every instance.
 */
using System;
using UnityEngine;

  internal sealed class HoverCarController : Framework.Tick.ITickable
    {
      private readonly System.Collections.Generic.List<CubeWheel> mWheels = new System.Collections.Generic.List<CubeWheel>();
      private readonly System.Collections.Generic.List<CubeHoverBlade> mHoverBlades = new System.Collections.Generic.List<CubeHoverBlade>();
      private readonly System.Collections.Generic.List<CubeAerofoil> mAerofoils = new System.Collections.Generic.List<CubeAerofoil>();
      private UnityEngine.Rigidbody mRigidBody;
      private IMachineControl mMachineControl;
      /// <summary>
      /// Turn assist is blended between these two by tractionControlAmount. At their default of
      /// zero, UpdateMotorTorque applies no turn assist.
      /// </summary>
      public static float LowSpeedAssist;
      public static float HighSpeedAssist;
      /// <summary>
      /// Fraction of MaxSteerAngle removed at full speed ratio. At zero the steering limit does not
      /// shrink with speed.
      /// </summary>
      public static float SteerSpeedReduction;
      // Nothing in the source sets the steering: a turn of up to 30 degrees, 90 degrees a second.
      public static float SteerRate = 90f;
      public static float MaxSteerAngle = 30f;
      public static InterpollationCurve speedTorqueCurve = InterpollationCurve.InverseSquare;
      public static InterpollationCurve throttleCurve = InterpollationCurve.FastIncrease;
      public static float suspensionAlignment = 1f;
      /// <summary>
      /// Seconds for throttleTime to ramp from 0 to 1. It holds 1 until the first countdown in
      /// CleanupWheels sets it to the average wheel acceleration.
      /// </summary>
      private float throttleTimeDenominator = 1f;
      private float throttleTime;
      private float lastForwardInput;
      private int nextWheelToTick;
      private bool wheelSteeringReset = true;
      private float currentSteerAngle;
      private UnityEngine.WheelHit groundHit;
      private float currentMass;
      private float tractionControlAmount;
      private float averageMaxTorque;
      private float stoppingBrakeTorque;
      private float rollingBrakeTorque;
      /// <summary>
      /// Counts down in seconds and starts at 1, so the first recompute of the averages comes after
      /// about one second of ticks. Until then averageMaxTorque and both brake torques stay zero,
      /// so wheels get neither drive nor brake torque.
      /// </summary>
      private float recalculateDivergenceTimer = 1f;
      private float[] distanceFromFront;
      /// <summary>
      /// These three arrays are sized once, to the wheel count at the first recompute. Loops over
      /// them use the current wheel count, which never grows after Initialize.
      /// </summary>
      private float[] ratioFromFront;
      private float[] totalWeights;
      public void Initialize(UnityEngine.GameObject machine, IMachineControl machineControl, Framework.Tick.ITicker ticker)
      {
        this.mMachineControl = machineControl;
        this.mRigidBody = machine.GetComponent<UnityEngine.Rigidbody>();
        // Parts are gathered only here. Afterwards the wheel and hover-blade lists only shrink, as
        // CleanupWheels drops destroyed entries.
        CubeWheel[] wheels = machine.GetComponentsInChildren<CubeWheel>();
        this.mWheels.AddRange(wheels);
        CubeHoverBlade[] hoverBlades = machine.GetComponentsInChildren<CubeHoverBlade>();
        this.mHoverBlades.AddRange(hoverBlades);
        CubeAerofoil[] aerofoils = machine.GetComponentsInChildren<CubeAerofoil>();
        this.mAerofoils.AddRange(aerofoils);
        ticker.Add(this);
        if (this.mRigidBody != null)
          this.currentMass = this.mRigidBody.mass;
        this.RecalculateDerivedProperties();
      }
      public void Tick(float dt)
      {
        if (this.mWheels.Count == 0 || this.mRigidBody == null || !this.mRigidBody.gameObject.activeInHierarchy)
          return;
        // Must run first: it updates tractionControlAmount and the throttle reset that
        // UpdateMotorTorque and UpdateSteering read in this same tick.
        this.CleanupWheels(dt);
        this.UpdateMotorTorque();
        this.UpdateSteering();
        this.UpdateTractionControl();
        this.UpdateWheelLoadSensitivity();
      }
      private void CleanupWheels(float dt)
      {
        bool recalculateLoadInfo = false;
        // Masses are compared after rounding, so a drift from 400.3 to 400.4 counts as no change.
        if (Mathf.RoundToInt(this.mRigidBody.mass) != Mathf.RoundToInt(this.currentMass))
        {
          this.currentMass = this.mRigidBody.mass;
          recalculateLoadInfo = true;
        }
        // Iterating from the end means each removal at i leaves the lower indices, which are not
        // yet visited, where they are. A Unity component that has been destroyed compares equal to
        // null.
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          if (this.mWheels[i] == null)
          {
            TransformUtility.SwapRemove<CubeWheel>(this.mWheels, i);
            recalculateLoadInfo = true;
          }
        }
        for (int i = this.mHoverBlades.Count - 1; i >= 0; --i)
        {
          if (this.mHoverBlades[i] == null)
          {
            TransformUtility.SwapRemove<CubeHoverBlade>(this.mHoverBlades, i);
            recalculateLoadInfo = true;
          }
        }
        // A change starts a two-second countdown only when none is running. Further changes during
        // the countdown do not restart it, so bursts of removals lead to one recompute.
        if (recalculateLoadInfo && this.recalculateDivergenceTimer <= 0f)
          this.recalculateDivergenceTimer = 2f;
        if (this.recalculateDivergenceTimer > 0f)
        {
          this.recalculateDivergenceTimer -= dt;
          if (this.recalculateDivergenceTimer <= 0f)
          {
            this.averageMaxTorque = this.CalculateAverageMaxTorque();
            this.rollingBrakeTorque = this.CalculateAverageRollingBrakeTorque();
            this.stoppingBrakeTorque = this.CalculateAverageStoppingBrakeTorque();
            this.throttleTimeDenominator = this.CalculateAverageAcceleration();
            this.RecalculateDerivedProperties();
          }
        }
        this.tractionControlAmount = this.CalculateTractionControlAmount();
        // A new non-zero input, such as a flip from 1 to -1, restarts the throttle ramp from zero.
        // Releasing to 0 does not reset it; CalculateThrottle ramps it down instead.
        if (this.mMachineControl.forwardAxis != 0f && this.mMachineControl.forwardAxis != this.lastForwardInput)
          this.throttleTime = 0.0f;
        this.lastForwardInput = this.mMachineControl.forwardAxis;
      }
      private void UpdateMotorTorque()
      {
        float throttle = this.CalculateThrottle();
        float speedTorque = this.CalculateSpeedTorque();
        float driveTorque = 0f;
        if (this.mMachineControl.forwardAxis != 0f)
          driveTorque = this.mMachineControl.forwardAxis * throttle * speedTorque;
        else
          driveTorque = 0f;
        // Example: tractionControlAmount 0.25, LowSpeedAssist 0.4, HighSpeedAssist 0.2 gives
        // 0.75*0.4 + 0.25*0.2 = 0.35.
        float turnAssist = (1f - this.tractionControlAmount) * HoverCarController.LowSpeedAssist + this.tractionControlAmount * HoverCarController.HighSpeedAssist;
        UnityEngine.Vector3 machineRight = this.mRigidBody.transform.right;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          CubeWheel wheel = this.mWheels[i];
          float side = 0f;
          // Wheels on opposite sides face opposite ways, so side flips the torque sign and both
          // sides push the machine the same way.
          if (Vector3.Dot(machineRight, wheel.transform.up) > 0f)
            side = -1f;
          else
            side = 1f;
          float brakeTorque = this.rollingBrakeTorque;
          float motorTorque = driveTorque;
          // Input that opposes the wheel's current spin (rpm*side), once the spin is above 1 rpm,
          // cuts drive and applies the stronger stopping brake until the wheel has slowed.
          if (Mathf.Abs(this.mMachineControl.forwardAxis) > 0.01f && Mathf.Sign(this.mMachineControl.forwardAxis) != Mathf.Sign(wheel.wheelCollider.rpm * side) && Mathf.Abs(wheel.wheelCollider.rpm) > 1f)
          {
            motorTorque = 0f;
            brakeTorque = this.stoppingBrakeTorque;
          }
          if (Mathf.Abs(wheel.wheelCollider.rpm) > wheel.maxRPM)
            motorTorque = 0f;
          // With horizontalAxis 1 and turnAssist 0.35, wheels with side -1 get 1.35 times the
          // torque and wheels with side 1 get 0.65 times, which turns the machine.
          float turnMultiplier = 1f + this.mMachineControl.horizontalAxis * -side * turnAssist;
          wheel.wheelCollider.motorTorque = motorTorque * side * turnMultiplier;
          wheel.wheelCollider.brakeTorque = brakeTorque;
          wheel.UpdateLoad();
        }
      }
      private void UpdateSteering()
      {
        // Example: SteerSpeedReduction 0.5 and tractionControlAmount 0.8 give 1 - 0.5 + 0.5*0.2 =
        // 0.6, so with a 30 degree limit the wheels turn at most 18 degrees.
        float speedReduction = 1f - HoverCarController.SteerSpeedReduction + HoverCarController.SteerSpeedReduction * (1f - this.tractionControlAmount);
        float maxAngle = HoverCarController.MaxSteerAngle * speedReduction;
        if (this.mMachineControl.horizontalAxis != 0f)
        {
          // Uses Time.deltaTime, not the dt passed to Tick.
          this.currentSteerAngle += this.mMachineControl.horizontalAxis * HoverCarController.SteerRate * Time.deltaTime;
          this.currentSteerAngle = Mathf.Clamp(this.currentSteerAngle, -maxAngle, maxAngle);
          this.wheelSteeringReset = false;
        }
        else if (!this.wheelSteeringReset)
        {
          // Moves the angle back toward zero at SteerRate. It snaps to zero once a further step
          // would be larger than the angle that remains.
          this.currentSteerAngle -= Mathf.Sign(this.currentSteerAngle) * HoverCarController.SteerRate * Time.deltaTime;
          if (HoverCarController.SteerRate * Time.deltaTime > Mathf.Abs(this.currentSteerAngle))
          {
            this.currentSteerAngle = 0f;
            this.wheelSteeringReset = true;
          }
        }
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          if (this.mWheels[i].steerable)
          {
            // Wheels whose settings toggle turning input steer opposite to the rest, as rear
            // steering does.
            float direction = !this.mWheels[i].wheelSettings.ToggleTurningInput ? 1f : -1f;
            this.mWheels[i].wheelCollider.steerAngle = this.currentSteerAngle * direction;
          }
        }
      }
      private float CalculateTractionControlAmount()
      {
        if (this.mWheels.Count == 0)
          return 0f;
        float lowestSpeedRatio = float.MaxValue;
        float massPerWheel = this.currentMass / this.mWheels.Count;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          CubeWheel wheel = this.mWheels[i];
          // Example: mass 400 on 4 wheels is 100 per wheel; with massMaxSpeed 80 and
          // massSpeedFactor 0.02, lightness is 1 - 0.4 = 0.6. With maxRPM 1000 and maxRPMHeavy 500
          // the limit is 800 rpm, so 400 rpm gives a ratio of 0.5.
          float lightness = 1f - Mathf.Clamp01((massPerWheel - wheel.massMaxSpeed) * wheel.massSpeedFactor);
          float maxRpm = wheel.maxRPMHeavy + lightness * (wheel.maxRPM - wheel.maxRPMHeavy);
          float speedRatio = Mathf.Clamp01(Mathf.Abs(wheel.wheelCollider.rpm) / maxRpm);
          // The slowest wheel sets the result. Every wheel must be near its limit before
          // high-speed behaviour takes over.
          lowestSpeedRatio = Mathf.Min(lowestSpeedRatio, speedRatio);
        }
        return lowestSpeedRatio;
      }
      private float CalculateAverageMaxTorque()
      {
        float total = 0f;
        int count = 0;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          if (this.mWheels[i].motorized)
            total += this.mWheels[i].maxTorque;
          // Every wheel is counted, but only motorized wheels add torque. Free wheels therefore
          // pull the average down: two motorized wheels of 100 among four give 50.
          count++;
        }
        if (count > 0)
          total /= count;
        return total;
      }
      private float CalculateSpeedTorque()
      {
        // Maps the speed ratio through speedTorqueCurve to scale averageMaxTorque, so torque
        // changes as the slowest wheel nears its rpm limit.
        float torqueFactor = CurveEvaluator.Evaluate(this.tractionControlAmount, 1f, HoverCarController.speedTorqueCurve);
        return this.averageMaxTorque * torqueFactor;
      }
      private float CalculateAverageRollingBrakeTorque()
      {
        float total = 0f;
        int count = 0;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          if (this.mWheels[i].motorized)
            total += this.mWheels[i].motorizedBrakeTorque;
          else
            total += this.mWheels[i].freeWheelBrakeTorque;
          count++;
        }
        if (count > 0)
          total /= count;
        return total;
      }
      private float CalculateAverageStoppingBrakeTorque()
      {
        float total = 0f;
        int count = 0;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          total += this.mWheels[i].stoppingBrakeTorque;
          count++;
        }
        if (count > 0)
          total /= count;
        return total;
      }
      private float CalculateAverageAcceleration()
      {
        float total = 0f;
        int count = 0;
        for (int i = this.mWheels.Count - 1; i >= 0; --i)
        {
          if (this.mWheels[i].motorized)
            total += this.mWheels[i].acceleration;
          count++;
        }
        if (count > 0)
          total /= count;
        return total;
      }
      private float CalculateThrottle()
      {
        if (this.mMachineControl.forwardAxis == 0f)
          this.throttleTime = Mathf.Clamp01(this.throttleTime - Time.deltaTime / this.throttleTimeDenominator);
        else if (this.lastForwardInput == this.mMachineControl.forwardAxis)
          this.throttleTime = Mathf.Clamp01(this.throttleTime + Time.deltaTime / this.throttleTimeDenominator);
        return CurveEvaluator.Evaluate(this.throttleTime, 1f, HoverCarController.throttleCurve);
      }
      private void UpdateTractionControl()
      {
        if (this.mWheels.Count == 0)
          return;
        // One wheel per tick, round robin. Counting starts by incrementing, so with 4 wheels the
        // order is 1, 2, 3, 0. If the list shrinks, the bound check wraps the index back to 0.
        this.nextWheelToTick++;
        if (this.nextWheelToTick >= this.mWheels.Count)
          this.nextWheelToTick = 0;
        this.UpdateTractionFriction(this.mWheels[this.nextWheelToTick]);
        this.UpdateTractionSteering(this.mWheels[this.nextWheelToTick]);
      }
      private void UpdateTractionFriction(CubeWheel wheel)
      {
        UnityEngine.WheelCollider wheelCollider = wheel.wheelCollider;
        WheelFriction frictionCurve = wheel.friction;
        if (wheelCollider.GetGroundHit(out this.groundHit) && this.groundHit.collider != null)
        {
          // Used when the surface has no physics material.
          float surfaceFriction = 0.5f;
          if (this.groundHit.collider.sharedMaterial != null)
            surfaceFriction = this.groundHit.collider.sharedMaterial.dynamicFriction;
          wheelCollider.forwardFriction = frictionCurve.GetForwardWheelFrictionCurve(surfaceFriction, this.tractionControlAmount);
          wheelCollider.sidewaysFriction = frictionCurve.GetSidewaysWheelFrictionCurve(surfaceFriction, this.tractionControlAmount);
        }
        float uprightness = Mathf.Clamp01(Vector3.Dot(wheel.wheelTransform.up, Vector3.up));
        // Example: with suspensionAlignment 1, a wheel tilted 60 degrees has uprightness 0.5, so
        // its spring target drops to half its rest travel.
        float targetPositionMultiplier = 1f - (1f - uprightness) * HoverCarController.suspensionAlignment;
        // JointSpring is a struct, so it is copied, changed and assigned back to take effect.
        JointSpring suspensionSpring = wheel.wheelCollider.suspensionSpring;
        suspensionSpring.targetPosition = targetPositionMultiplier * wheel.restTravelMagnitude();
        wheel.wheelCollider.suspensionSpring = suspensionSpring;
      }
      private void UpdateTractionSteering(CubeWheel wheel)
      {
        UnityEngine.Vector3 axis = wheel.wheelTransform.right;
        UnityEngine.Vector3 flatForward = Vector3.Cross(Vector3.up, axis);
        // flatForward is horizontal and perpendicular to the axle, so this cross product points
        // downward and is also perpendicular to the axle. The rotation below turns the wheel's
        // down onto it about the axle, keeping the wheel hanging vertically while leaving the axle
        // direction as it is.
        UnityEngine.Vector3 targetDown = Vector3.Cross(flatForward, axis);
        wheel.wheelTransform.rotation = Quaternion.FromToRotation(-wheel.wheelTransform.up, targetDown) * wheel.wheelTransform.rotation;
      }

      private void RecalculateDerivedProperties()
      {
        if (this.distanceFromFront == null)
        {
          this.distanceFromFront = new float[this.mWheels.Count];
          this.ratioFromFront = new float[this.mWheels.Count];
          this.totalWeights = new float[this.mWheels.Count];
        }
        this.OptimiseWheelSuspension();
      }
      private void OptimiseWheelSuspension()
      {
        if (this.mWheels.Count == 0)
          return;

        UnityEngine.Vector3 centerOfMass = this.mRigidBody.worldCenterOfMass;
        float maxDistance = float.MinValue;
        float minDistance = float.MaxValue;
        UnityEngine.Vector3 forward = this.mRigidBody.transform.forward;
        for (int index = 0; index < this.mWheels.Count; ++index)
        {
          // Signed distance of each wheel ahead of the centre of mass, rounded to 0.1. Example:
          // two wheels at +1.5 and two at -1.0 give max 1.5, min -1.0 and length 2.5.
          this.distanceFromFront[index] = (float) Math.Round((double) Vector3.Dot(this.mWheels[index].baseTransform.position - centerOfMass, forward), 1);
          if (this.distanceFromFront[index] > maxDistance)
            maxDistance = this.distanceFromFront[index];
          if (this.distanceFromFront[index] < minDistance)
            minDistance = this.distanceFromFront[index];
        }
        float length = maxDistance - minDistance;
        // All wheels at about the same position would give a near-zero divisor, so 1 is used
        // instead.
        if (length < 0.1f)
          length = 1f;
        // Continuing the example: frontShare 0.6, rearShare 0.4, shareRange 0.2.
        float frontShare = Mathf.Abs(maxDistance) / length;
        float rearShare = Mathf.Abs(minDistance) / length;
        float lowShare = Mathf.Min(frontShare, rearShare);
        float shareRange = Mathf.Max(frontShare, rearShare) - lowShare;
        int middleWheels = 0;
        float frontCorrection = 0.0f;
        float rearCorrection = 0.0f;
        for (int index = 0; index < this.mWheels.Count; ++index)
        {
          float offset = this.distanceFromFront[index] - minDistance;
          this.ratioFromFront[index] = offset / length;
          // Ratio is 0 at the lowest distance and 1 at the highest. In the example the rear wheels
          // get 1 - 0.4 = 0.6 and the front wheels 1 - 0.6 = 0.4.
          float weight = 1f - (rearShare + this.ratioFromFront[index] * shareRange);
          // Only wheels strictly between the ends, at ratios above 0.05 and below 0.95, shift load
          // from the end shares. The example has none.
          if (this.ratioFromFront[index] > 0.05f && this.ratioFromFront[index] < 0.95f)
          {
            ++middleWheels;
            frontCorrection += 0.5f * weight * (1f - this.ratioFromFront[index]);
            rearCorrection += 0.5f * weight * this.ratioFromFront[index];
          }
        }
        if (middleWheels > 0)
        {
          frontCorrection /= middleWheels;
          rearCorrection /= middleWheels;
          frontShare -= frontCorrection;
          rearShare -= rearCorrection;
        }
        float totalWeight = 0.0f;
        for (int index = 0; index < this.mWheels.Count; ++index)
        {
          this.totalWeights[index] = Mathf.Clamp01(1f - (rearShare + this.ratioFromFront[index] * shareRange));
          totalWeight += this.totalWeights[index];
        }
        // If the clamped weights nearly vanish, every wheel gets an equal weight of 1.
        if (totalWeight < 0.1f)
        {
          totalWeight = 0.0f;
          for (int index = 0; index < this.mWheels.Count; ++index)
          {
            this.totalWeights[index] = 1f;
            ++totalWeight;
          }
        }
        int totalParts = this.mWheels.Count + this.mHoverBlades.Count + this.mAerofoils.Count;
        // Wheels carry mass in proportion to their share of all parts. 4 wheels with 2 hover
        // blades and 2 aerofoils take half the mass.
        float wheelsMass = this.currentMass * ((float) this.mWheels.Count / (float) totalParts);
        for (int index = 0; index < this.mWheels.Count; ++index)
        {
          float massLoad = wheelsMass;
          if (massLoad > this.mWheels[index].maxMassPerWheeel * this.mWheels.Count)
            massLoad = this.mWheels[index].maxMassPerWheeel * this.mWheels.Count;
          // In the example the weights sum to 2.0, so each rear wheel takes 0.3 of the load and
          // each front wheel 0.2.
          float weightShare = this.totalWeights[index] / totalWeight;
          float spring = massLoad * this.mWheels[index].springPerMass * weightShare;
          // A negative spring is clamped to zero and logged.
          if (spring < 0.0f)
          {
            spring = 0.0f;
            UnityEngine.Debug.LogException(new Exception("Suspension Error"));
          }
          JointSpring suspensionSpring = this.mWheels[index].wheelCollider.suspensionSpring;
          suspensionSpring.spring = spring;
          suspensionSpring.damper = spring * this.mWheels[index].damperPerSpring;
          this.mWheels[index].wheelCollider.suspensionSpring = suspensionSpring;
        }
      }
      private void UpdateWheelLoadSensitivity()
      {
      }
    }
