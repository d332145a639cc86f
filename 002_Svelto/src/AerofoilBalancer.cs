/*
 * Tracks the player-owned aerofoils and derives shared balancing figures from them. QueueAdd and
 * QueueRemove only buffer requests. Each Tick drains both buffers into mTrackingAerofoils,
 * handling adds before removes. If that changed the tracked set, Tick starts LateCalculation on
 * the TaskRunner. LateCalculation recomputes the summed carrying mass, each aerofoil's COMRatio
 * and invCOMRatio, and the angular drag read from the first aerofoil's rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using Framework.Tick;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class AerofoilBalancer : ITickable
{
	float mCOM_H_Mass;
	float mCOM_V_Mass;
	List<CubeAerofoil> mTrackingAerofoils = new List<CubeAerofoil>();

	/// <summary>
	/// Pending additions, filled by QueueAdd and emptied on the next Tick.
	/// </summary>
	FasterList<CubeAerofoil> mChecker = new FasterList<CubeAerofoil>();
	/// <summary>
	/// Pending removals, filled by QueueRemove and emptied on the next Tick after the additions.
	/// </summary>
	FasterList<CubeAerofoil> mChecker2 = new FasterList<CubeAerofoil>();

	/// <summary>
	/// Returns the mass total summed by LateCalculation, stored in mCOM_H_Mass.
	/// </summary>
	public float GetTotalCarryingMass()
	{
		return mCOM_H_Mass;
	}

	public void SetTotalCarryingMass(float value)
	{
		mCOM_H_Mass = value;
	}

	public float GetAngularDrag()
	{
		return mCOM_V_Mass;
	}

	public void SetAngularDrag(float value)
	{
		mCOM_V_Mass = value;
	}

    public void Tick(float deltaSec)
    {
        bool update = false;
        // Aerofoils not owned by the player are dropped from the queue without being tracked.
        while (mChecker.Count > 0)
        {
            if (mChecker[0].isOwnedByPlayer)
            {
                mTrackingAerofoils.Add(mChecker[0]);
                update = true;
            }
            mChecker.UnorderredRemoveAt(0);
        }
        while (mChecker2.Count > 0)
        {
            if (mChecker2[0].isOwnedByPlayer)
            {
                mTrackingAerofoils.Remove(mChecker2[0]);
                update = true;
            }
            mChecker2.UnorderredRemoveAt(0);
        }
        // Recalculation runs only when a player-owned aerofoil was added or removed this tick.
        if (update)
        {
            TaskRunner.Instance.Run(LateCalculation());
        }
    }
	public void QueueAdd(CubeAerofoil aAerofoil)
	{
		mChecker.Add(aAerofoil);
	}

	public void QueueRemove(CubeAerofoil aAerofoil)
	{
		mChecker2.Add(aAerofoil);
	}

	IEnumerator LateCalculation()
	{
		// The calculation runs at the end of the frame, so it reads distances after the rest of
		// the frame's work.
		yield return new WaitForEndOfFrame();

        float sumDist = 0;
		float sumInvCOMRatio = 0;
		SetTotalCarryingMass(0f);

		foreach (CubeAerofoil cubeAerofoil in mTrackingAerofoils)
		{
			sumDist += cubeAerofoil.FlatDistanceToCOM();
			SetTotalCarryingMass(GetTotalCarryingMass() + cubeAerofoil.maxCarryingMass);
		}

		// COMRatio is each aerofoil's share of the summed flat distance to the COM, and
		// invCOMRatio starts as 1 minus that share. Example: distances 1, 1 and 2 give a sum of 4,
		// ratios 0.25, 0.25 and 0.5, and inverses 0.75, 0.75 and 0.5.
		float invSumDist = 1.0f / sumDist;

		foreach (CubeAerofoil cubeAerofoil in mTrackingAerofoils)
		{
			cubeAerofoil.COMRatio = cubeAerofoil.FlatDistanceToCOM() * invSumDist;
			cubeAerofoil.invCOMRatio = 1 - cubeAerofoil.COMRatio;
			sumInvCOMRatio += cubeAerofoil.invCOMRatio;
		}

		// The inverses are normalised to sum to 1, so the example becomes 0.375, 0.375 and 0.25.
		float invSumInvCOM = 1.0f / sumInvCOMRatio;

		foreach (CubeAerofoil cubeAerofoil in mTrackingAerofoils)
		{
			// With one aerofoil, COMRatio is 1 and the inverse sum is 0, so the fallback gives it
			// 1 / Count = 1.
			cubeAerofoil.invCOMRatio = sumInvCOMRatio > 0 ? cubeAerofoil.invCOMRatio * invSumInvCOM : 1.0f / mTrackingAerofoils.Count;
		}

		// mCOM_V_Mass keeps its old value when nothing is tracked.
		if (mTrackingAerofoils.Count > 0)
		{
			mCOM_V_Mass = mTrackingAerofoils[0].RB.angularDrag;
		}
	}
}
