/*
 * Loads a machine profile from the service and rebuilds it locally once three dependencies are
 * ready. Both load methods send a request whose answer goes to OnProfileReceived. That method
 * waits in turn on the slot store, the repair data and the cube type database. CommitProfile then
 * clears the current cubes, builds the received model, applies repair state and calls the caller's
 * callback.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

sealed class ProfileLoader
{
    CubeRegistry _cubeRegistry;
    IGarageSlotStore _garageSlotStore;
    IServiceRequestFactory _serviceRequestFactory;
    AutoRepairModel _autoRepairModel;
    CubeTypeDatabase _cubeTypeDatabase;
    MachineBuilder _machineBuilder;

    [Inject]
    internal CubeRegistry SessionService
    {
        private get { return _cubeRegistry; }
        set { _cubeRegistry = value; }
    }

    [Inject]
    internal IGarageSlotStore WorldService
    {
        private get { return _garageSlotStore; }
        set { _garageSlotStore = value; }
    }

    [Inject]
    internal IServiceRequestFactory RequestFactory
    {
        private get { return _serviceRequestFactory; }
        set { _serviceRequestFactory = value; }
    }

    [Inject]
    internal AutoRepairModel ProfileStore
    {
        private get { return _autoRepairModel; }
        set { _autoRepairModel = value; }
    }

    [Inject]
    internal CubeTypeDatabase LoadingScreen
    {
        private get { return _cubeTypeDatabase; }
        set { _cubeTypeDatabase = value; }
    }

    [Inject]
    internal MachineBuilder ProfileUpdater
    {
        private get { return _machineBuilder; }
        set { _machineBuilder = value; }
    }

    public void LoadProfile(Action _onLoaded)
    {
        ProfileRequest request = RequestFactory.Create<ProfileRequest>();
        request.SetAnswer(new ServiceAnswer<MachineSlot>(delegate(MachineSlot _slot)
        {
            OnProfileReceived(_slot, _onLoaded);
        }, OnRequestError));
        request.Execute();
    }

    public void LoadProfileById(uint _id, Action _onLoaded)
    {
        // Repair data for the id is requested first with an empty callback; OnProfileReceived
        // later waits on WhenRepairDataReady for it.
        ProfileStore.RequestRepairDataFor(_id, () => { });
        ProfileLoadRequest request = RequestFactory.Create<ProfileLoadRequest, IdHolder>(new IdHolder(_id));
        request.SetAnswer(new ServiceAnswer<MachineSlot>(delegate(MachineSlot _slot)
        {
            OnProfileReceived(_slot, _onLoaded);
        }, OnRequestError));
        request.Execute();
    }

    void OnProfileReceived(MachineSlot _slot, Action _onComplete)
    {
        // The callbacks are nested, so the commit runs only after all three readiness callbacks
        // have fired, in this order.
        WorldService.WhenReady(delegate
        {
            ProfileStore.WhenRepairDataReady(delegate
            {
                LoadingScreen.WhenLoaded(delegate
                {
                    CommitProfile(_slot, _onComplete);
                });
            });
        });
    }

    void CommitProfile(MachineSlot _slot, Action _onComplete)
    {
        try
        {
            // Damaged parts are loaded before the cubes are cleared and rebuilt, and darkening and
            // repair refresh then run on the built machine.
            ProfileStore.LoadDamagedParts(_slot.Model);
            SessionService.ClearCubes();
            ProfileUpdater.Build(_slot.Model);
            ProfileStore.ApplyPartDarkening();
            ProfileStore.RefreshRepairState();
            _onComplete();
        }
        catch (Exception e)
        {
            // A failure is logged and _onComplete is not called, which is also what happens when
            // the request itself fails.
            Debug.LogException(e);
        }
    }

    void OnRequestError(ServiceBehaviour _error)
    {
        ErrorWindow.ShowStandardErrorWindow(_error);
    }
}
