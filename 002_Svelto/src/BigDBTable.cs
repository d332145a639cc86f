/*
 * Names of the BigDB tables the client reads by name.
 */
internal static class BigDBTable
{
    public const string DAMAGED_CUBES_TABLE_KEY = "DamagedCubes";
}
