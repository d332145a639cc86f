using System;
using System.Collections.Generic;
using Framework.ES;
using Framework.Tick;
using Xunit;

public class SystemRootTests
{
    interface IWheelComponent : IComponent { }
    interface IGunComponent : IComponent { }
    class Wheel : IWheelComponent { }

    class Root : SystemRoot
    {
        public Root() : base(new Ticks()) { }
    }

    class Ticks : ITicker
    {
        public void Add(ITickable tickable) { }
        public void Remove(ITickable tickable) { }
    }

    class Engine : IEngine
    {
        readonly Type _accepts;
        public readonly List<IComponent> added = new List<IComponent>();
        public Engine(Type accepts) { _accepts = accepts; }
        public Type[] AcceptedComponents() { return new[] { _accepts }; }
        public void Add(IComponent obj) { added.Add(obj); }
        public void Remove(IComponent obj) { added.Remove(obj); }
    }

    [Fact]
    public void ComponentReachesOnlyTheEnginesAcceptingOneOfItsInterfaces()
    {
        var root = new Root();
        var wheels = new Engine(typeof(IWheelComponent));
        var guns = new Engine(typeof(IGunComponent));
        root.AddEngine(wheels);
        root.AddEngine(guns);
        var wheel = new Wheel();

        root.AddComponent(wheel);
        Assert.Equal(new IComponent[] { wheel }, wheels.added);
        Assert.Empty(guns.added);

        root.RemoveComponent(wheel);
        Assert.Empty(wheels.added);
    }
}
