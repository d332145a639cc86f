/*
 * The offline radar detection report: with no server there is nobody to report to.
 */
internal sealed class RadarDetectionService : RadarDetectionRequest
{
    public void Execute()
    {
    }
}
