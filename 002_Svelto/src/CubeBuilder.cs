public sealed class CubeBuilder : CubeFactory, ICubeFactory, ISimulationCubeFactory
{
   [Svelto.IoC.Inject]
   public Svelto.Context.GameObjectFactory ObjectFactory { private get; set; }

   // The robot's cubes are built through the context, which injects their behaviours (weapons...).
   protected override UnityEngine.GameObject Instantiate (UnityEngine.GameObject prefab)
   {
      return ObjectFactory.Build (prefab);
   }

   public UnityEngine.GameObject BuildCube (CubeTypeID type, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
   {
      return BuildCube (type, false, position, rotation);
   }

   public UnityEngine.GameObject BuildCube (CubeTypeID type)
   {
      return base.BuildCube (type, false, false, new Byte3 ());
   }
}
