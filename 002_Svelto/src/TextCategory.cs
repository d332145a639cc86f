/*
 * The categories of localised texts that TextUtil looks keys up in.
 */
internal enum TextCategory
{
    WORLD_INFO_SIGNS,
    SPLAT_SCREEN
}
