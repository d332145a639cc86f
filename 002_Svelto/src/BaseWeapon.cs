/*
 * Base for weapon components. Subclasses supply their WeaponBase view, and once injection finishes
 * that view is bound to the injected pool, scope controller and chunk repository; the command
 * factory and damage selector are injected for the view's shots. isHidden passes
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

        [Inject]
        internal CommandFactory CommandFactory { get; set; }

        [Inject]
        internal CubeDamageSelector DamageSelector { get; set; }

        // Once on its robot, the view is bound to the robot's player and started; it is updated
        // every frame, and taken off its fire timing when the cube goes (an injected one only: a
        // prefab has no view).
        void Start()
        {
            GetWeaponView().Equip(WeaponData.GetMachineId(TransformUtility.FindRootGameObject(transform)));
            GetWeaponView().Activate(this);
        }

        void Update()
        {
            GetWeaponView().UpdateWeapon();
        }

        void OnDestroy()
        {
            if (WeaponData != null)
                GetWeaponView().Deactivate();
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
