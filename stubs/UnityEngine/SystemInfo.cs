/*
 * Stands in for UnityEngine.SystemInfo and UnityEngine.QualitySettings: the machine as .NET sees
 * it, and a fixed quality level.
 */
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        public static string processorType { get { return Environment.ProcessorCount + " processors"; } }

        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel() { return 3; }
    }
}
