/// <summary>
/// Holds 23 read-only strings, each produced once by StringDecoder.GetString from its own numeric
/// argument during static initialization, before any of the fields is first read. Every field
/// follows the same pattern and none is used inside this class, so other code reads them by name.
/// Numbering the names from 01 to 23 says nothing about what the strings contain, and the arguments
/// are not in sequence. Changing an argument changes the decoded string for every caller of that
/// field.
/// </summary>
internal static class LookupKeys
{
    public static readonly string LookupKey01 = StringDecoder.GetString(-62478970);
    public static readonly string LookupKey02 = StringDecoder.GetString(-62479293);
    public static readonly string LookupKey03 = StringDecoder.GetString(-62479343);
    public static readonly string LookupKey04 = StringDecoder.GetString(-62479144);
    public static readonly string LookupKey05 = StringDecoder.GetString(-62479121);
    public static readonly string LookupKey06 = StringDecoder.GetString(-62479176);
    public static readonly string LookupKey07 = StringDecoder.GetString(-62477448);
    public static readonly string LookupKey08 = StringDecoder.GetString(-62477563);
    public static readonly string LookupKey09 = StringDecoder.GetString(-62477331);
    public static readonly string LookupKey10 = StringDecoder.GetString(-62477406);
    public static readonly string LookupKey11 = StringDecoder.GetString(-62477724);
    public static readonly string LookupKey12 = StringDecoder.GetString(-62477778);
    public static readonly string LookupKey13 = StringDecoder.GetString(-62477580);
    public static readonly string LookupKey14 = StringDecoder.GetString(-62477692);
    public static readonly string LookupKey15 = StringDecoder.GetString(-62477999);
    public static readonly string LookupKey16 = StringDecoder.GetString(-62478032);
    public static readonly string LookupKey17 = StringDecoder.GetString(-62477865);
    public static readonly string LookupKey18 = StringDecoder.GetString(-62477845);
    public static readonly string LookupKey19 = StringDecoder.GetString(-62477890);
    public static readonly string LookupKey20 = StringDecoder.GetString(-62478261);
    public static readonly string LookupKey21 = StringDecoder.GetString(-62478310);
    public static readonly string LookupKey22 = StringDecoder.GetString(-62478281);
    public static readonly string LookupKey23 = StringDecoder.GetString(-62478134);
}
