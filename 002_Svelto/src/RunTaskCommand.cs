/// <summary>
/// Applies one named boolean game setting by handing ApplySetting's result to TaskRunner. When the
/// local player leads the platoon, it then reports the platoon member count to Analytics.
/// ServiceSettings must be injected before Execute.
/// </summary>
internal sealed class RunTaskCommand : ICommand {
    private GameSettings settings;
    private string settingName;
    private bool settingValue;
    private PlatoonSession platoonSession;
    public RunTaskCommand(GameSettings settings, string settingName, bool settingValue) {
        this.settings = settings;
        this.settingName = settingName;
        this.settingValue = settingValue;
    }
    [Svelto.IoC.Inject]
    public PlatoonSession ServiceSettings {
        private get {
            return platoonSession;
        }
        set {
            platoonSession = value;
        }
    }
    public void Execute() {
        TaskRunner.Instance.Run(settings.ApplySetting(settingName, settingValue));
        if (ServiceSettings.IsLeaderLocal()) {
            Analytics.TrackSlot(ServiceSettings.GetMemberCount());
        }
    }
}
