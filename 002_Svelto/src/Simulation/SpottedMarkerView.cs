/*
 * The marker on the HUD that tells the local player its robot was spotted by an enemy; Show is
 * given how long it stays, in seconds. It hands itself to the enemy spotter when the scene starts.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    internal sealed class SpottedMarkerView : MonoBehaviour
    {
        internal float _shownFor;

        [Inject]
        internal EnemySpotter Spotter { private get; set; }

        void Start()
        {
            Spotter.SetMarkerView(this);
        }

        public void Show(float seconds)
        {
            _shownFor = seconds;
        }
    }
}
