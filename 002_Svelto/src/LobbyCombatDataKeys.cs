/*
 * Property names of a player's combat record in BigDB: the array of damaged cubes, and in it the
 * postfixes that, after an entry's index, name its cube type id and its amount.
 */
internal static class LobbyCombatDataKeys
{
    public const string DAMAGED_CUBE_DICT_KEY = "damagedCubes";
    public const string DAMAGED_CUBE_TYPE_POSTFIX = "_type";
    public const string DAMAGED_CUBE_AMOUNT_POSTFIX = "_amount";
}
