// Stand-in for Microsoft.AppCenter (the SDK's entry point): starting it sends nothing anywhere; the
// services it names keep their events in memory.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            if (Environment.GetEnvironmentVariable("NORRIRO_ANALYTICS_ECHO") == "1") Console.WriteLine("[analytics] start " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}
