/*
 * Radar detection in the online battle, bound by the online battle root; nothing calls it yet.
 */
internal sealed class RadarDetectionController
{
}
