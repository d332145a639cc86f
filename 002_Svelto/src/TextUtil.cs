/*
 * Localised texts by category and key. The texts are not part of this source: the key itself is
 * returned as text, as StringDecoder returns an id.
 */
internal static class TextUtil
{
    public static string GetText(TextCategory category, string key)
    {
        return key;
    }
}
