/*
 * Running the command builds the exit planet dialog prefab through the injected factory.
 */
using Svelto.Context;
using Svelto.IoC;

sealed class ExitDialogOpener : ICommand
{
    [Inject]
    internal GameObjectFactory DialogFactory { private get; set; }

    public void Execute()
    {
        openDialog();
    }

    void openDialog()
    {
        DialogFactory.Build(Prefabs.ExitPlanetDialog);
    }
}
