/// <summary>
/// Holds a uint Id as a public, mutable field on a class instance.
/// </summary>
sealed class IdHolder
{
   public uint Id;

   public IdHolder(uint id)
   {
      Id = id;
   }
}
