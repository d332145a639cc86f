/*
 * Turns garage view actions into service requests and drives the injected GarageController with
 * the results. The constructor registers with the view before the container fills the injected
 * properties. Failed upgrade and rename requests hide the dialog and unlock interaction.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class GaragePresenter
{
    public GaragePresenter(GarageView garageView, IContainer holder)
    {
        _garageView = garageView;
        _garageView.SetPresenter(this);

        holder.Inject(this);
    }

    [Inject]
    internal GarageController Model { private get; set; }

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal CubeRegistry Session { private get; set; }

    public void RequestUpgrade(uint slot)
    {
        // While the model is locked, this call does nothing, so a second upgrade cannot start
        // during a pending one. The success path does not clear the lock here.
        if (!Model.IsInteractionLocked())
        {
            Model.SetInteractionLocked(true);
            Model.ShowLoadingDialog();
            Model.SelectSlot(slot);

            var request = RequestFactory.Create<ProfileLoadRequest, IdHolder>(new IdHolder(slot));
            request.SetAnswer(new ServiceAnswer<MachineSlot>(OnSlotLoaded, OnRequestFailed));
            request.Execute();
        }
    }

    public void SendSelection(uint slot)
    {
        // Sent without an answer, so its outcome is not observed here.
        var request = RequestFactory.Create<IGarageSlotInjectable, uint>(slot);
        request.Execute();
    }

    void OnSlotLoaded(MachineSlot slot)
    {
        Model.RefreshName();
        Model.LoadNewGarage();
    }

    public void RequestRename(string name)
    {
        // The model takes the new name before the service replies.
        Model.SetSlotName(name);

        var request = RequestFactory.Create<RenameRequest, TierInfo>(new TierInfo(Model.SelectedSlot, name));
        request.SetAnswer(new ServiceAnswer<string>(delegate { }, OnRequestFailed));
        request.Execute();
    }

    void OnRequestFailed(ServiceBehaviour behaviour)
    {
        Model.HideLoadingDialog();
        ErrorWindow.ShowStandardErrorWindow(behaviour);
        Model.SetInteractionLocked(false);
    }

    readonly GarageView _garageView;
}
