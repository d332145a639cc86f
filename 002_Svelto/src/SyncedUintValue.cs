/*
 * Holds a uint in an ObscuredUInt. The value is loaded by an ICpuBonusRequest once dependencies
 * are injected and can also be set through SetValue. Both paths store the value and then notify
 * every listener with it, and a request failure opens the standard error window.
 */
using Svelto.ServiceLayer;
using Svelto.IoC;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

    internal sealed class SyncedUintValue : ICpuBonusService, ControllerBase
    {
        [Inject]
        public IServiceRequestFactory ServiceRequestFactory { private get; set; }

        [Inject]
        public ComponentBase ProfileService { private get; set; }

        /// <summary>
        /// ObscuredUInt comes from the anti-cheat library and converts implicitly to and from uint,
        /// as SetValue and GetValue rely on.
        /// </summary>
        private ObscuredUInt _cachedPeerRobotId = (uint)0;
        
        public void SetValue(uint value) { _cachedPeerRobotId = value; _notificationRobotListeners((uint)_cachedPeerRobotId); }

        public uint GetValue() { return _cachedPeerRobotId; }

        public void OnDependenciesInjected()
        {
            // The success answer writes the value and notifies exactly as SetValue does.
            IServiceRequest request = ServiceRequestFactory.Create<ICpuBonusRequest>().SetAnswer(new ServiceAnswer<uint>(delegate(uint robotId)
            {
                _cachedPeerRobotId = robotId;
                _notificationRobotListeners((uint)_cachedPeerRobotId);
            }, delegate(ServiceBehaviour behaviour)
            {
                ErrorWindow.ShowStandardErrorWindow(behaviour);
            }));

            request.Execute();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void CombineRobotIdListeners(System.Action<uint> listener) { _notificationRobotListeners += listener; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void RemoveRobotIdListeners(System.Action<uint> listener) { _notificationRobotListeners -= listener; }

        /// <summary>
        /// Starts as an empty delegate, so notifying never needs a null check. A listener added
        /// through AddValueChangedListener receives later values, not the one already held.
        /// </summary>
        private System.Action<uint> _notificationRobotListeners = delegate { };
        public void AddValueChangedListener(System.Action<uint> listener) { _notificationRobotListeners += listener; }

    }
