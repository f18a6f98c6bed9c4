// Stand-in for Microsoft.AppCenter.Analytics (an analytics service): tracked events are kept in
// memory and written to the console instead of being sent.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<string> Events { get; } = new List<string>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var text = properties == null ? name : name + " " + string.Join(", ", properties);
            lock (Events) Events.Add(text);
            if (Environment.GetEnvironmentVariable("NORRIRO_ANALYTICS_ECHO") == "1") Console.WriteLine("[analytics] " + text);
        }
    }
}
