/*
 * Holds the repair animation settings set in the inspector. Once injection completes, it hands
 * them to the injected AutoRepairModel.
 */
using UnityEngine;
using Svelto.IoC;

    public sealed class AutoRepairData : MonoBehaviour, ControllerBase
    {
        public float scaleUpDuration = 0.25f;
        public float fadeInDuration = 0.25f;
        public float repairAnimationDuration = 1.0f;
        public Material whiteOutMaterial;

        public void OnDependenciesInjected()
        {
            // The argument order differs from the field order: animation duration, material, then
            // scale-up and fade-in.
            RepairEffects.SetRepairAnimationParams(repairAnimationDuration, whiteOutMaterial, scaleUpDuration, fadeInDuration);
        }

        [Inject]
        internal AutoRepairModel RepairEffects
        {
            private get
            {
                return _autoRepairModel;
            }
            set
            {
                _autoRepairModel = value;
            }
        }

        AutoRepairModel _autoRepairModel;
    }
