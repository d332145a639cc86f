/*
 * Names of the content bundles and their manifests, beside the game's data folder: the two cube
 * bundles (appended to the folder as they are), the XML manifests that list the other bundles, and
 * the bundle file extension.
 */
internal static class AssetName
{
    public const string VANILLA_CUBES_BUNDLE = "/vanillacubes.unity3d";
    public const string EXTERNAL_CUBES_BUNDLE = "/externalcubes.unity3d";
    public const string GUIDE_BUNDLE = "guides.xml";
    public const string GARAGE_BUNDLE = "garage.xml";
    public const string MATERIALS_BUNDLE = "materials.xml";
    public const string MULTIPLAYER_BUNDLE = "multiplayer.xml";
    public const string EXTERNAL_BUNDLE = "_external.xml";
    public const string BUNDLE_EXTENSION = ".unity3d";
}
