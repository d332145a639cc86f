/*
 * Looks up physics layer indices by name once, when the class is first used, and combines them
 * into bit masks for selection, placement, raycasts and collisions. Each mask sets bit n for layer
 * index n, so layers 8 and 9 give 1 << 8 | 1 << 9 = 768. Such a mask can be passed straight to
 * Unity physics queries.
 */
using UnityEngine;

sealed class PhysicsLayers
{
    public static int LayerIndexOne = LayerMask.NameToLayer(StringDecoder.GetString(-62506963));
    public static int LayerIndexTwo = LayerMask.NameToLayer(StringDecoder.GetString(-62506973));
    public static int LayerIndexThree = LayerMask.NameToLayer(StringDecoder.GetString(-62506808));
    public static int LayerIndexFour = LayerMask.NameToLayer(StringDecoder.GetString(-62506764));
    public static int LayerIndexFive = LayerMask.NameToLayer(StringDecoder.GetString(-62506780));
    public static int LayerIndexSix = LayerMask.NameToLayer(StringDecoder.GetString(-62506858));
    public static int LayerIndexSeven = LayerMask.NameToLayer(StringDecoder.GetString(-62506819));
    public static int LayerIndexEight = LayerMask.NameToLayer(StringDecoder.GetString(-62506848));
    public static int LayerIndexNine = LayerMask.NameToLayer(StringDecoder.GetString(-62505137));
    public static int LayerIndexTen = LayerMask.NameToLayer(StringDecoder.GetString(-62505102));
    public static int LayerIndexEleven = LayerMask.NameToLayer(StringDecoder.GetString(-62505120));
    public static int LayerIndexTwelve = LayerMask.NameToLayer(StringDecoder.GetString(-62505198));
    public static int LayerIndexThirteen = LayerMask.NameToLayer(StringDecoder.GetString(-62505210));
    public static int LayerIndexFourteen = LayerMask.NameToLayer(StringDecoder.GetString(-62505158));
    public static int LayerIndexFifteen = LayerMask.NameToLayer(StringDecoder.GetString(-62505176));
    public static int LayerIndexSixteen = LayerMask.NameToLayer(StringDecoder.GetString(-62505002));

    /// <summary>
    /// NameToLayer returns -1 for a name with no layer. C# masks the shift count to five bits, so 1
    /// &lt;&lt; -1 sets only bit 31 rather than nothing.
    /// </summary>
    public static int SelectionMask = 1 << LayerIndexEleven | 1 << LayerIndexNine | 1 << LayerIndexSeven;
    public static int PlacementMask = 1 << LayerIndexFourteen | 1 << LayerIndexTwelve;
    public static int ActiveLayersMask = 1 << LayerIndexEleven | 1 << LayerIndexNine | 1 << LayerIndexSeven | 1 << LayerIndexTwelve | 1 << LayerIndexFourteen;
    public static int CollisionMask = 1 << LayerIndexEleven | 1 << LayerIndexTen | 1 << LayerIndexSixteen | 1 << LayerIndexEight | 1 << LayerIndexSix | 1 << LayerIndexFifteen | 1 << LayerIndexEleven;
    public static int RaycastMask = 1 << LayerIndexEleven | 1 << LayerIndexNine | 1 << LayerIndexEight | 1 << LayerIndexTwelve | 1 << LayerIndexFourteen;

    /// <summary>
    /// Unlike its neighbours, this index is a fixed number and not a name lookup.
    /// </summary>
    public static int LayerFourIndex = 4;
    public static int LayerIndexSeventeen = LayerMask.NameToLayer(StringDecoder.GetString(-62504968));
}
