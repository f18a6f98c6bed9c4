/*
 * Settings read when the app starts: the address of the proxy web service, which the
 * NORRIRO_PROXY_URL environment setting points elsewhere (at the stand-in server on this machine).
 */
using System;
using NorriRo.Models;

namespace NorriRo.Resources
{
    public static class AppSettings
    {
        public static string ProxyUrl => Environment.GetEnvironmentVariable("NORRIRO_PROXY_URL") ?? Constants.DrameVanUrl;
    }
}
