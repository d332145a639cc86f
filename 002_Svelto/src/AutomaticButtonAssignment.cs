/*
 * Sets control directions on a vehicle's wheels, jets, hover blades and aerofoils. Each choice
 * depends on how the part is turned relative to the driving seat and where it sits along the
 * grid's z axis. PopulateCubeControls runs one pass per part type. Each pass finds its parts with
 * GetComponent, widens a min and max grid position through UpdateGridPosition and takes the
 * integer z midpoint. It then compares dot products of the part's axes with the seat's axes
 * against fixed thresholds. Parts on opposite sides of the midpoint get opposite input signs or
 * flips.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.DataStructures;

/// <summary>
/// Automatically assigns cube controls to the correct cubes.
/// </summary>
public sealed class AutomaticButtonAssignment
{
	#region Private Fields


    /// <summary>
    /// Scratch grid position. Each method overwrites it before reading, so nothing carries between
    /// parts or calls.
    /// </summary>
    private Byte3 gridPos = Byte3.zero;
    /// <summary>
    /// Scratch lookup, overwritten the same way. Every part must carry a CubeGridLocation, because
    /// the result is used without a check.
    /// </summary>
    private CubeGridLocation cubeGridLocation;

	#endregion

	#region Public Methods

    /// <summary>
    /// The passes share only the scratch fields, which each one resets, and each pass changes its
    /// own part type. allCubes is only read.
    /// </summary>
    public void PopulateCubeControls(Transform drivingSeat, FasterList<Transform> allCubes)
    {
        //wheels
        PopulateWheelsAndMotors(drivingSeat, allCubes);
        //jets and propellors
        PopulateJetsAndPropellors(drivingSeat, allCubes);
        //hover blades
        PopulateConnectors(drivingSeat, allCubes);
        //aerofoils
        PopulateAerofoils(drivingSeat, allCubes);
    }


	#endregion

	#region Private Methods

    void PopulateWheelsAndMotors(Transform drivingSeat, FasterList<Transform> allCubes)
    {
        List<CubeWheel> cubeWheels = FindAllWheels(allCubes);

        List<CubeWheel> motorWheels = new List<CubeWheel>();
        List<CubeWheel> steerableWheels = new List<CubeWheel>();

        // -Int3.one marks an empty range for UpdateGridPosition. If no wheel qualifies it stays
        // (-1,-1,-1), so midMotorZ becomes (-1 + -1) / 2 = -1.
        Int3 minMotorPos = -Int3.one;
        Int3 maxMotorPos = -Int3.one;
        Int3 minWheelPos = -Int3.one;
        Int3 maxWheelPos = -Int3.one;
        Int3 minSteerablePos = -Int3.one;
        Int3 maxSteerablePos = -Int3.one;

        //start finding useable wheels
        foreach (CubeWheel cubeWheel in cubeWheels)
        {
            // Wheels without a collider are skipped before any list gets them, so the later loops
            // use wheelCollider without a null check.
            if (cubeWheel.wheelCollider == null)
                continue;

            //makes sure the wheel collider radius and suspension distance settings are
            //applied correctly
            cubeWheel.wheelSettings.Reset();

            //save the grid position
            cubeGridLocation = cubeWheel.GetComponent<CubeGridLocation>();
            gridPos = cubeGridLocation.gridLocation;

            //makes sure this wheel is set as being motorized
            if (cubeWheel.motorized)
            {
                // Motor wheels widen minWheelPos and maxWheelPos. The range used for the midpoint
                // is the separate one below, covering motor and steerable wheels together.
                motorWheels.Add(cubeWheel);

                //saves the minimum and maximum on the x and z axis
                UpdateGridPosition(ref minWheelPos, ref maxWheelPos, gridPos);
            }

            //makes sure this wheel is set as being steerable
            if (cubeWheel.steerable)
            {
                steerableWheels.Add(cubeWheel);

                UpdateGridPosition(ref minSteerablePos, ref maxSteerablePos, gridPos);
            }

            //saves the minimum and maximum on the x and z axis
            if (cubeWheel.motorized || cubeWheel.steerable)
            {
                // A motor wheel at z 8 and a steer-only wheel at z 2 give minMotorPos.z 2 and
                // maxMotorPos.z 8, so midMotorZ is 5.
                UpdateGridPosition(ref minMotorPos, ref maxMotorPos, gridPos);
            }
        }

        // Integer division truncates, so z bounds 2 and 7 give 4.
        int midMotorZ = (minMotorPos.z + maxMotorPos.z) / 2;

        //check if the wheel is parallel to the ground (landing gear) and if it is don't let it steer
        foreach (CubeWheel motorCube in motorWheels)
        {
            // A dot above 0.5 means the wheel's up axis lies within 60 degrees of the seat's right
            // or forward axis. Only the positive directions count, so an up axis facing left or
            // back does not match.
            if (Vector3.Dot(motorCube.physics.up, drivingSeat.right) > 0.5f || Vector3.Dot(motorCube.physics.up, drivingSeat.forward) > 0.5f)
                motorCube.wheelSettings.ToggleDirection(true, false);
        }

        foreach (CubeWheel wheel in steerableWheels)
        {
            cubeGridLocation = wheel.GetComponent<CubeGridLocation>();
            gridPos = cubeGridLocation.gridLocation;

            //if this wheel is at the the minimum z position then set the xAxis to maximum direction
            if ((gridPos.z < minWheelPos.z && motorWheels.Count > 0))
            {
                wheel.wheelSettings.ToggleDirection(false, true);
            }
            //if this wheel is within the maximum z position then set the xAxis to minimum direction
            else if (gridPos.z <= maxWheelPos.z || motorWheels.Count == 0)
            {
                if (gridPos.z < midMotorZ)
                {
                    wheel.wheelSettings.ToggleDirection(false, true);
                }
            }

            // Runs for every steerable wheel after the z checks. A forward axis within 60 degrees
            // of the seat's right or forward axis also gets ToggleDirection(false, true).
            if (Vector3.Dot(wheel.physics.forward, drivingSeat.right) > 0.5f || Vector3.Dot(wheel.physics.forward, drivingSeat.forward) > 0.5f)
                wheel.wheelSettings.ToggleDirection(false, true);
        }
    }

    /// <summary>
    /// Aerofoils have no input check, so every one found widens the range. With none found, both
    /// loops do nothing.
    /// </summary>
    void PopulateAerofoils(Transform drivingSeat, FasterList<Transform> allCubes)
    {
        Int3 minAerofoilPos = -Int3.one;
        Int3 maxAerofoilPos = -Int3.one;
        List<CubeAerofoil> aerofoils = FindAllAerofoils(allCubes);

        foreach (CubeAerofoil cube in aerofoils)
        {
            cubeGridLocation = cube.GetComponent<CubeGridLocation>();

            UpdateGridPosition(ref minAerofoilPos, ref maxAerofoilPos, cubeGridLocation.gridLocation);
        }
 
        // Aerofoils at z 1 and 6 give a midpoint of 3.
        int midAeroFoilZ = (minAerofoilPos.z + maxAerofoilPos.z) / 2;
 
        foreach (CubeAerofoil aerofoil in aerofoils)
        {
            AssignXYAutoInput(aerofoil, drivingSeat, midAeroFoilZ);
        }
    }


    /// <summary>
    /// Tests the aerofoil's up axis, with forwardDot taken against the seat's right axis and
    /// rightDot against the seat's up axis. Each test needs more than 0.9, which is within about 26
    /// degrees. A side match sets yInputDir and an up or down match sets xInputDir. The seat's axes
    /// are at right angles, so at most one test can pass. An aerofoil that matches neither keeps
    /// its earlier values.
    /// </summary>
    void AssignXYAutoInput(CubeAerofoil aerofoil, Transform drivingSeat, int midmidAeroFoilZ)
    {
        cubeGridLocation = aerofoil.GetComponent<CubeGridLocation>();
        gridPos = cubeGridLocation.gridLocation;

        float forwardDot = Vector3.Dot(aerofoil.transform.up, drivingSeat.right);
        float rightDot = Vector3.Dot(aerofoil.transform.up, drivingSeat.up);
        
        bool foundX = false;

        if (forwardDot > 0.9f)
        {
            aerofoil.facingDirection = CubeFace.Right;
            foundX = true;
        }
        else if (forwardDot < -0.9f)
        {
            aerofoil.facingDirection = CubeFace.Left;
            foundX = true;
        }

        if (foundX == true)
        {
            // With midpoint 3, an aerofoil at z 3 gets 1 and one at z 2 gets -1.
            if (gridPos.z >= midmidAeroFoilZ)
            {
                aerofoil.yInputDir = 1;
            }
            else
            {
                aerofoil.yInputDir = -1;
            }
        }

        bool foundY = false;
        if (rightDot > 0.9f)
        {
            aerofoil.facingDirection = CubeFace.Up;
            foundY = true;
        }
        else if (rightDot < -0.9f)
        {
            aerofoil.facingDirection = CubeFace.Down;
            foundY = true;
        }

        if (foundY == true)
        {
            if (gridPos.z >= midmidAeroFoilZ)
            {
                aerofoil.xInputDir = 1;
            }
            else
            {
                aerofoil.xInputDir = -1;
            }
        }
    }

    /// <summary>
    /// Jets without cubeInput are left out of the z range but still get a facing direction in the
    /// second loop.
    /// </summary>
    void PopulateJetsAndPropellors(Transform drivingSeat, FasterList<Transform> allCubes)
    {
        Int3 minJetPos = -Int3.one;
        Int3 maxJetPos = -Int3.one;

        List<CubeJet> cubeJets = FindAllJets(allCubes);

        foreach (CubeJet cubeJet in cubeJets)
        {
            if (cubeJet.cubeInput == null)
                continue;

            cubeGridLocation = cubeJet.GetComponent<CubeGridLocation>();

            UpdateGridPosition(ref minJetPos, ref maxJetPos, cubeGridLocation.gridLocation);
        }

        int midJetZ = (minJetPos.z + maxJetPos.z) / 2;
        float midX = (minJetPos.x + maxJetPos.x) * 0.5f;

        foreach (CubeJet cubeJet in cubeJets)
        {
            AssignBasicJetPropInput(cubeJet, drivingSeat, midJetZ, midX);
        }
    }


    /// <summary>
    /// Only the JetTransform's forward axis is tested, in the order seat forward, back, up, down,
    /// then right or left, and the first dot above 0.9 wins. Front, back, up and down ignore
    /// position. A sideways jet swaps Right and Left by its side of midJetZ, so with midpoint 4 a
    /// jet aimed along the seat's right gets Right at z 7 and Left at z 1. A jet matching no axis
    /// keeps its earlier FacingDirection.
    /// </summary>
    void AssignBasicJetPropInput(CubeJet jet, Transform drivingSeat, int midJetZ, float midX)
    {
        cubeGridLocation = jet.GetComponent<CubeGridLocation>();
        gridPos = cubeGridLocation.gridLocation;

        float forwardDot = Vector3.Dot(jet.JetTransform.forward, drivingSeat.forward);
        float rightDot = Vector3.Dot(jet.JetTransform.forward, drivingSeat.right);
        float upDot = Vector3.Dot(jet.JetTransform.forward, drivingSeat.up);

        if (forwardDot > 0.9f)
        {
            jet.FacingDirection = CubeFace.Front;
        }
        else if (forwardDot < -0.9f)
        {
            jet.FacingDirection = CubeFace.Back;
        }
        else if (upDot > 0.9f)
        {
            jet.FacingDirection = CubeFace.Up;
        }
        else if (upDot < -0.9f)
        {
            jet.FacingDirection = CubeFace.Down;
        }
        else if (rightDot > 0.9f)
        {
            if (gridPos.z >= midJetZ)
            {
                jet.FacingDirection = CubeFace.Right;
            }
            else
            {
                jet.FacingDirection = CubeFace.Left;
            }
        }
        else if (rightDot < -0.9f)
        {
            if (gridPos.z >= midJetZ)
            {
                jet.FacingDirection = CubeFace.Left;
            }
            else
            {
                jet.FacingDirection = CubeFace.Right;
            }
        }
    }


    /// <summary>
    /// Only x and z are ever written, so y keeps -1.
    /// </summary>
    void UpdateGridPosition(ref Int3 minPos, ref Int3 maxPos, Byte3 newPos)
    {
        if (minPos == -Int3.one) //will only trigger once, will always trigger the first time round
        {
            minPos.x = maxPos.x = newPos.x;
            minPos.z = maxPos.z = newPos.z;
        }
        else
        {
            // z values 6, 2 and 9 in turn leave minPos.z at 2 and maxPos.z at 9.
            minPos.z = Mathf.Min(minPos.z, newPos.z);
            maxPos.z = Mathf.Max(maxPos.z, newPos.z);

            // Here minPos.x takes the larger x and maxPos.x the smaller. Their sum, which
            // PopulateJetsAndPropellors halves into midX, is the same either way.
            minPos.x = Mathf.Max(minPos.x, newPos.x);
            maxPos.x = Mathf.Min(maxPos.x, newPos.x);
        }
    }

    /// <summary>
    /// Each finder keeps the order of allCubes and skips transforms without that component. An
    /// empty input gives an empty list.
    /// </summary>
    List<CubeWheel> FindAllWheels(FasterList<Transform> cubes)
    {
        CubeWheel cubeWheel = null;
        List<CubeWheel> wheels = new List<CubeWheel>();

        foreach (Transform cube in cubes)
        {
            cubeWheel = cube.GetComponent<CubeWheel>();
            if (cubeWheel != null)
            {
                wheels.Add(cubeWheel);
            }
        }

        return wheels;
    }

    List<CubeJet> FindAllJets(FasterList<Transform> cubes)
    {
        CubeJet cubejet = null;
        List<CubeJet> cubeJets = new List<CubeJet>();

        foreach (Transform cube in cubes)
        {
            cubejet = cube.GetComponent<CubeJet>();
            if (cubejet != null)
            {
                cubeJets.Add(cubejet);
            }
        }

        return cubeJets;
    }

    List<CubeHoverBlade> FindAllHoverBlades(FasterList<Transform> cubes)
    {
        CubeHoverBlade cubeHoverBlade = null;
        List<CubeHoverBlade> hoverBlades = new List<CubeHoverBlade>();

        foreach (Transform cube in cubes)
        {
            cubeHoverBlade = cube.GetComponent<CubeHoverBlade>();
            if (cubeHoverBlade != null)
            {
                hoverBlades.Add(cubeHoverBlade);
            }
        }

        return hoverBlades;
    }

    List<CubeAerofoil> FindAllAerofoils(FasterList<Transform> cubes)
    {
        CubeAerofoil cubeAerofoil = null;
        List<CubeAerofoil> aerofoils = new List<CubeAerofoil>();

        foreach (Transform cube in cubes)
        {
            cubeAerofoil = cube.GetComponent<CubeAerofoil>();
            if (cubeAerofoil != null)
            {
                aerofoils.Add(cubeAerofoil);
            }
        }

        return aerofoils;
    }

    /// <summary>
    /// Tests the blade's up axis in this order: forwardDot against seat up, upDot against seat
    /// forward, then rightDot against seat right. The first dot above 0.9 wins. Up and Down set
    /// only facingDirection and leave xInputFlipped as it was. Front, Back, Right and Left also set
    /// xInputFlipped, false at or above the midpoint and true below. With midpoint 4, a blade
    /// facing the seat's right at z 2 gets Right with flipped input.
    /// </summary>
    void AssignXYAutoInput(CubeHoverBlade hoverBlade, Transform drivingSeat, int midHoverBladeZ)
    {
        cubeGridLocation = hoverBlade.GetComponent<CubeGridLocation>();
        gridPos = cubeGridLocation.gridLocation;

        float upDot = Vector3.Dot(hoverBlade.transform.up, drivingSeat.forward);
        float rightDot = Vector3.Dot(hoverBlade.transform.up, drivingSeat.right);
        float forwardDot = Vector3.Dot(hoverBlade.transform.up, drivingSeat.up);

        if (forwardDot > 0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Up;
        }
        else if (forwardDot < -0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Down;
        }
        else if (upDot > 0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Front;

            // invert the input?
            if (gridPos.z >= midHoverBladeZ)
            {
                hoverBlade.xInputFlipped = false;
            }
            else
            {
                hoverBlade.xInputFlipped = true;
            }
        }
        else if (upDot < -0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Back;

            // invert the input?
            if (gridPos.z >= midHoverBladeZ)
            {
                hoverBlade.xInputFlipped = false;
            }
            else
            {
                hoverBlade.xInputFlipped = true;
            }
        }
        else if (rightDot > 0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Right;

            // invert the input?
            if (gridPos.z >= midHoverBladeZ)
            {
                hoverBlade.xInputFlipped = false;
            }
            else
            {
                hoverBlade.xInputFlipped = true;
            }
        }
        else if (rightDot < -0.9f)
        {
            hoverBlade.facingDirection = CubeFace.Left;

            // invert the input?
            if (gridPos.z >= midHoverBladeZ)
            {
                hoverBlade.xInputFlipped = false;
            }
            else
            {
                hoverBlade.xInputFlipped = true;
            }
        }
    }

    /// <summary>
    /// Handles hover blades. Blades without cubeInput are left out of the z range but still
    /// assigned in the second loop.
    /// </summary>
    void PopulateConnectors(Transform drivingSeat, FasterList<Transform> allCubes)
    {
        Int3 minHoverBladePos = -Int3.one;
        Int3 maxHoverBladePos = -Int3.one;

        List<CubeHoverBlade> hoverBlades = FindAllHoverBlades(allCubes);

        foreach (CubeHoverBlade hBlade in hoverBlades)
        {
            if (hBlade.cubeInput == null)
                continue;

            cubeGridLocation = hBlade.GetComponent<CubeGridLocation>();

            UpdateGridPosition(ref minHoverBladePos, ref maxHoverBladePos, cubeGridLocation.gridLocation);
        }

        int midHoverBladeZ = (minHoverBladePos.z + maxHoverBladePos.z) / 2;

        foreach (CubeHoverBlade hoverBlade in hoverBlades)
        {
            AssignXYAutoInput(hoverBlade, drivingSeat, midHoverBladeZ);
        }
    }


    #endregion
}
