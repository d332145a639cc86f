/*
 * A chainable command: Chain stores its argument as an OrientationStore (null for any other type),
 * and Execute hands that value to the injected binder's ApplyInputSnapshot.
 */
using Svelto.IoC;

sealed class JobCommand : CommandBase, ICommand
{
    OrientationStore _orientation;
    MachineInputBinder _inputBinder;

    public JobCommand()
    {
    }
    
    [Inject]
    public MachineInputBinder JobService
    {
        private get
        {
            return _inputBinder;
        }
        set { _inputBinder = value; }
    }

    public ICommand Chain<T>(T a)
    {
        _orientation = a as OrientationStore;
        return this;
    }

    public void Execute()
    {
        JobService.ApplyInputSnapshot(_orientation);
    }
}
