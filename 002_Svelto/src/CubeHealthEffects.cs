using System.Collections.Generic;
using UnityEngine;

public class CubeHealthEffects : MonoBehaviour
{
    public Transform[] breakableParts = new Transform[] { };

    int _initialHealth;
    public int initialHealth { set { _initialHealth = value; } }

    public List<Transform> GetBrokenParts (int health)
    {
		// early exit
		if (health == _initialHealth)
		{
			return new List<Transform>();
		}

        // get the percentage of the health remaining in the cube
        float currentHP = (float)health / _initialHealth;
        float deficit = 1.0f - currentHP;

		// prepare the list of broken parts to return
		var brokenParts = new List<Transform>();

        // any breakable parts assigned?
        if (breakableParts.Length > 0)
        {
            // break parts in proportion to the health lost
            int limit = (int)(breakableParts.Length * deficit);
            int currPart = 0;
            while (currPart <= limit && currPart < breakableParts.Length)
            {
                if (breakableParts[currPart] != null)
                {
                    brokenParts.Add(breakableParts[currPart]);
                    breakableParts[currPart] = null;
                }
                
                currPart++;
            }
        }

		return brokenParts;
    }
}
