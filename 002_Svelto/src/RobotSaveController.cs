/*
 * Runs a save-and-reload sequence once injection has filled RoboDataSource, RequestFactory and
 * Readiness. Execute clears MachineCatalog and restarts its timer, then leaves the rest to
 * RunWhenReady. Once the SaveCoordinator reports the save is done, the command sends a
 * ProfileRequest. A loaded MachineSlot is combined with the current robot's name, garage slot,
 * level, tier and rank into a MachineDefinition that is registered in the catalog. Finally, the
 * practice-world switch is handed to the TaskRunner.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal sealed class RobotSaveController : ICommand
{
    private GameSettings finishMatchGarageSlotTask;
    private RoboData data;
    private IServiceRequestFactory requestFactory;
    private SaveCoordinator readiness;

    public RobotSaveController(GameSettings finishMatchGarageSlotTask)
    {
        this.finishMatchGarageSlotTask = finishMatchGarageSlotTask;
    }

    [Inject]
    public RoboData RoboDataSource
    {
        private get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get
        {
            return this.requestFactory;
        }
        set
        {
            this.requestFactory = value;
        }
    }

    [Inject]
    public SaveCoordinator Readiness
    {
        private get
        {
            return this.readiness;
        }
        set
        {
            this.readiness = value;
        }
    }

    public void Execute()
    {
        this.Prepare();
    }

    private void Prepare()
    {
        MachineCatalog.Clear();
        MachineCatalog.RestartTimer();
        // Nothing is sent from Execute itself: RoboDataSource decides when to run this action,
        // which then waits on Readiness before sending the request.
        this.RoboDataSource.RunWhenReady = new Action(() => {
            this.Readiness.EnsureSavedThen(new Action(this.SendProfileRequest));
        });
    }

    private void SendProfileRequest()
    {
        ProfileRequest request = this.RequestFactory.Create<ProfileRequest>();
        // A failed request shows the standard error window for the failing ServiceBehaviour
        // instead of registering anything.
        request.SetAnswer(new ServiceAnswer<MachineSlot>(new Action<MachineSlot>(this.OnProfileLoaded), new Action<ServiceBehaviour>(ShowError)));
        request.Execute();
    }

    private void OnProfileLoaded(MachineSlot slot)
    {
        string robotName;
        uint level;
        uint tier;
        float rank;
        uint garageSlot = this.RoboDataSource.GetCurrentGarageSlot();
        this.RoboDataSource.GetLastRobotName(out robotName);
        this.RoboDataSource.GetLevel(out level);
        this.RoboDataSource.GetTier(out tier);
        this.RoboDataSource.GetRank(out rank);
        // The garage slot is turned into text with a decoded format string before it becomes the
        // definition's identifier.
        MachineDefinition machine = new MachineDefinition(robotName, garageSlot.ToString(StringDecoder.GetString(-62470480)), level, tier, rank);
        machine.payload = slot.Model.GetCompresesdRobotData();
        // DefaultName is cleared before the new definition is registered.
        MachineCatalog.DefaultName = string.Empty;
        MachineCatalog.Register(machine);
        // The practice-world switch is started only after the definition is registered, so it runs
        // with the catalog already filled.
        TaskRunner.Instance.Run(this.finishMatchGarageSlotTask.SwitchToPracticeWorld());
    }

    private static void ShowError(ServiceBehaviour SRef)
    {
        ErrorWindow.ShowStandardErrorWindow(SRef);
    }
}
