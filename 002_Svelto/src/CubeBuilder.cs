public sealed class CubeBuilder : CubeFactory, ICubeFactory, ISimulationCubeFactory
{
   public UnityEngine.GameObject BuildCube (CubeTypeID type, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
   {
      return BuildCube (type, false, position, rotation);
   }

   public UnityEngine.GameObject BuildCube (CubeTypeID type)
   {
      return base.BuildCube (type, false, false, new Byte3 ());
   }
}
