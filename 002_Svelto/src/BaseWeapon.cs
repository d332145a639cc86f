/*
 * Base for weapon components. Subclasses supply their WeaponBase view, and once injection finishes
 * that view is bound to the injected pool, scope controller and chunk repository. isHidden passes
 * on to the view to suppress effects. The public fields hold per-weapon transforms, limits, stats,
 * accuracy, effects and mounting set in the inspector.
 */
using UnityEngine;
using Svelto.IoC;

    public abstract class BaseWeapon : MonoBehaviour, ControllerBase, IVisibilityTracker
    {
        internal abstract WeaponBase GetWeaponView();

        public bool isHidden
        {
            // Write-only. Each set calls GetWeaponView, so the view must be available then.
            set { GetWeaponView().SetEffectsSuppressed(value); }
        }

        [Inject]
        protected GameObjectPool gameObjectPool
        {
            get
            {
                return _gameObjectPool;
            }
            set
            {
                _gameObjectPool = value;
            }
        }

        [Inject]
        internal ChunkRepository WeaponData
        {
            get
            {
                return _weaponData;
            }
            set
            {
                _weaponData = value;
            }
        }

        [Inject]
        internal ScopeController WeaponFx
        {
            get
            {
                return _weaponFx;
            }
            set
            {
                _weaponFx = value;
            }
        }

        /// <summary>
        /// Overrides must call this base method, or the view is never bound.
        /// </summary>
        public virtual void OnDependenciesInjected()
        {
            GetWeaponView().Bind(gameObjectPool, WeaponFx, WeaponData);
        }

        public Transform HorizontalTransform;
        public Transform VerticalTransform;
        public WeaponMoveLimits MoveLimits;
        public WeaponInfo WeaponStats;
        public WeaponAccuracy Accuracy;
        public WeaponEffects Effects;
        public MountMode MountingMode;

        GameObjectPool _gameObjectPool;
        ChunkRepository _weaponData;
        ScopeController _weaponFx;
    }
