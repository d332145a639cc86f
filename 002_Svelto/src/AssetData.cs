/*
 * One manifest entry, a bundle name and size. ToString prints the size divided by 1024, truncated.
 */
using System;

[Serializable]
public sealed class AssetData
{
    public AssetData()
    {}

    public override string ToString()
    {
        return "AssetName: " + assetName + "   Size: " + (assetSize / 1024);
    }

    public string assetName;
    public long assetSize;
}
