/*
 * Gives the text for a hidden string id. The texts are not part of this source: the id itself
 * is returned as text, so keys built from it stay distinct and consistent.
 */
public static class StringDecoder
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
