/*
 * Battle IoC context built on UnityContext<MainSimulation> with the default base setup.
 */
using Svelto.IoC;

public sealed class SimulationContext : UnityContext<MainSimulation>
{
    public SimulationContext() : base()
    {

    }
}
