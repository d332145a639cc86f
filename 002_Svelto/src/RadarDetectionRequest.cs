/*
 * Service request reporting a radar detection.
 */
using Svelto.ServiceLayer;

internal interface RadarDetectionRequest : IServiceRequest
{
}
