/*
 * Stands in for Fabric's GroupComponent: a mixer group of sounds; it holds its volume.
 */
using UnityEngine;

namespace Fabric
{
    public class GroupComponent : MonoBehaviour
    {
        public float Volume = 1f;
    }
}
