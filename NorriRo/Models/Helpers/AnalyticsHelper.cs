/*
 * Sends the app's events and errors to AppCenter Analytics.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace NorriRo.Models.Helpers
{
    public static class AnalyticsHelper
    {
        /// <summary>
        /// Events are sent by name alone, with no properties.
        /// </summary>
        public static void GlobalTrackEvent(string eventName) => Analytics.TrackEvent(eventName);

        /// <summary>
        /// Only the exception's message goes with the event, under the key "Error"; a null
        /// exception sends a null value.
        /// </summary>
        public static void GlobalTrackError(string eventName, Exception ex) =>
            Analytics.TrackEvent(eventName, new Dictionary<string, string> { { "Error", ex?.Message } });
    }
}
