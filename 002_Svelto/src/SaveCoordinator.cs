/*
 * Tracks unsaved cube additions and removals and saves the current machine through
 * SaveMachineRequest. Saves are triggered by a burst of changes, by an autosave loop, by a cursor
 * mode switch, by a world switch while in menus, and on demand through EnsureSavedThen. Every save
 * resets the pending count first, so changes made while a request is running count toward the next
 * save. Non-silent saves route the server result to OnSaveResult, which runs the callbacks
 * registered with AddCallback on success and shows an error window otherwise.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class SaveCoordinator : ControllerBase
{
    /// <summary>
    /// Number of cube changes since the last save started; greater than zero means unsaved work.
    /// </summary>
    private int      _pendingChanges;
    private DateTime _lastSaveTime;
    private Action   _onSaved;

    private CubeRegistry           _persistence;
    private IServiceRequestFactory _requestFactory;
    private ChunkStorage           _session;
    private IDispatchWorldSwitching _worldSwitching;
    private ChunkRepository        _saveSlots;
    private AutoRepairModel        _inventory;
    private ICursorMode            _cursorMode;
    private GarageController       _robotClassSource;

    public SaveCoordinator()
    {
        _lastSaveTime = DateTime.Now;
        _onSaved = () => { };
    }

    /// <summary>
    /// Synchronized locks on the instance, so adding and removing listeners from different threads
    /// does not lose delegate updates.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCallback(Action callback)
    {
        _onSaved += callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCallback(Action callback)
    {
        _onSaved -= callback;
    }

    [Svelto.IoC.Inject]
    public CubeRegistry Persistence { private get { return _persistence; } set { _persistence = value; } }

    [Svelto.IoC.Inject]
    public IServiceRequestFactory RequestFactory { private get { return _requestFactory; } set { _requestFactory = value; } }

    [Svelto.IoC.Inject]
    public ChunkStorage Session { private get { return _session; } set { _session = value; } }

    [Svelto.IoC.Inject]
    public IDispatchWorldSwitching WorldSwitching { private get { return _worldSwitching; } set { _worldSwitching = value; } }

    [Svelto.IoC.Inject]
    public ChunkRepository SaveSlots { private get { return _saveSlots; } set { _saveSlots = value; } }

    [Svelto.IoC.Inject]
    internal AutoRepairModel Inventory { private get { return _inventory; } set { _inventory = value; } }

    [Svelto.IoC.Inject]
    public ICursorMode CursorMode { private get { return _cursorMode; } set { _cursorMode = value; } }

    [Svelto.IoC.Inject]
    public GarageController RobotClassSource { private get { return _robotClassSource; } set { _robotClassSource = value; } }

    public bool HasPendingChanges()
    {
        return _pendingChanges > 0;
    }

    public void OnDependenciesInjected()
    {
        // Persistence may be absent, in which case no cube changes are counted and only
        // EnsureSavedThen with an unknown robot class triggers a save.
        if (Persistence != null)
        {
            Persistence.AddCubeAddedListener(OnCubeChanged);
            Persistence.AddCubeRemovedListener(OnCubeChanged);
        }

        // The coroutine is handed over unstarted, so the pending-change check runs when the world
        // switch starts it.
        WorldSwitching.OnWorldIsSwitching.Add(SaveOnWorldSwitch());
        CursorMode.OnSwitch += OnCursorModeSwitched;

        StartAutoSave();
    }

    private void OnCursorModeSwitched(Mode mode)
    {
        if (_pendingChanges > 0)
        {
            Save(false);
        }
    }

    public void EnsureSavedThen(Action onDone)
    {
        // A save also runs with no pending changes when the robot class is still unknown.
        if (_pendingChanges > 0 || RobotClassSource.GetRobotClass() == RobotClass.unknown)
        {
            _pendingChanges = 0;

            IRequestInjectable request = RequestFactory.Create<IRequestInjectable, SaveMachineRequest>(new SaveMachineRequest(Session.GetMachine()));
            request.SetAnswer(new ServiceAnswer<int>((int result) =>
            {
                OnSaveResult(result);
                // onDone runs after any server result, error codes included, but not when the
                // request fails through OnSaveFailed.
                onDone();
            }, OnSaveFailed));
            request.Execute();

            _lastSaveTime = DateTime.Now;
        }
        else
        {
            onDone();
        }
    }

    private ITask Save(bool silent)
    {
        _pendingChanges = 0;

        IRequestInjectable request = RequestFactory.Create<IRequestInjectable, SaveMachineRequest>(new SaveMachineRequest(Session.GetMachine()));
        // A silent save attaches no answer, so it shows no error and does not run the saved
        // callbacks.
        if (!silent)
        {
            request.SetAnswer(new ServiceAnswer<int>(OnSaveResult, OnSaveFailed));
        }
        request.Execute();

        _lastSaveTime = DateTime.Now;

        // The as cast yields null if the request is not an ITask.
        return request as ITask;
    }

    private void OnCubeChanged(Cube cube)
    {
        _pendingChanges++;

        // Once 50 changes are pending, every further change retries this check; for example, the
        // 50th change 3 s after the last save does nothing and the 51st at 6 s saves.
        if (_pendingChanges >= 50)
        {
            if ((DateTime.Now - _lastSaveTime).TotalSeconds > 5d)
            {
                Save(false);
            }
        }
    }

    private void StartAutoSave()
    {
        TaskRunner.Instance.Run(AutoSave());
    }

    private IEnumerator AutoSave()
    {
        float lastCheckTime = Time.time;

        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            // The timer restarts while nothing is pending, so the 15 s count runs from the last
            // poll that saw no changes: a first change at t = 100 with more following is saved
            // just after t = 115.
            if (_pendingChanges == 0)
            {
                lastCheckTime = Time.time;
            }
            else if (Time.time - lastCheckTime > 15f && _pendingChanges > 0)
            {
                Save(false);
                lastCheckTime = Time.time;
            }
        }
    }

    private IEnumerator SaveOnWorldSwitch()
    {
        // Only in menus with pending changes does the switch wait on a silent save wrapped in
        // AsyncTask; otherwise it yields at once.
        if (GameSettings.inMenus && _pendingChanges > 0)
        {
            yield return new AsyncTask(Save(true));
        }
        else
        {
            yield return null;
        }
    }

    private void OnSaveResult(int result)
    {
        Print.Log(StringDecoder.GetString(-62488674));

        // Result codes outside the listed cases fall to the generic error window.
        switch ((SaveMachineResult)result)
        {
            case SaveMachineResult.Success:
                _onSaved();
                break;
            case SaveMachineResult.InsufficientCubes:
                ErrorWindow.ShowErrorWindow(new GenericErrorData(
                    StringTable.Instance.GetTitle(ServiceCodes.SAVE_ERROR_INSUFFICIENT_CUBES),
                    StringTable.Instance.GetBody(ServiceCodes.SAVE_ERROR_INSUFFICIENT_CUBES),
                    StringDecoder.GetString(-62488694),
                    () => { }));
                break;
            case SaveMachineResult.InsufficientCpu:
                ErrorWindow.ShowErrorWindow(new GenericErrorData(
                    StringTable.Instance.GetTitle(ServiceCodes.SAVE_ERROR_INSUFFICIENT_CPU),
                    StringTable.Instance.GetBody(ServiceCodes.SAVE_ERROR_INSUFFICIENT_CPU),
                    StringDecoder.GetString(-62488694),
                    () => { }));
                break;
            case SaveMachineResult.TooManyWeaponTypes:
                ErrorWindow.ShowErrorWindow(new GenericErrorData(
                    StringTable.Instance.GetTitle(ServiceCodes.SAVE_ERROR_TOO_MANY_WEAPON_TYPES),
                    StringTable.Instance.GetBody(ServiceCodes.SAVE_ERROR_TOO_MANY_WEAPON_TYPES),
                    StringDecoder.GetString(-62488694),
                    () => { }));
                break;
            case SaveMachineResult.InvalidCubePosition:
                ErrorWindow.ShowErrorWindow(new GenericErrorData(
                    StringTable.Instance.GetTitle(ServiceCodes.SAVE_ERROR_INVALID_CUBE_POSITION),
                    StringTable.Instance.GetBody(ServiceCodes.SAVE_ERROR_INVALID_CUBE_POSITION),
                    StringDecoder.GetString(-62488694),
                    () => { }));
                break;
            default:
                ErrorWindow.ShowErrorWindow(new GenericErrorData(
                    StringTable.Instance.GetTitle(ServiceCodes.SAVE_ERROR_GENERIC),
                    StringTable.Instance.GetBody(ServiceCodes.SAVE_ERROR_GENERIC),
                    StringDecoder.GetString(-62488694),
                    () => { }));
                break;
        }
    }

    private void OnSaveFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
