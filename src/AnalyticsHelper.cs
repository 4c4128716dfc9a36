using System;
using System.Threading.Tasks;

namespace TelbeLor
{
    /// <summary>
    /// Page visits. No analytics service is set up, so a visit is written to the app's log.
    /// </summary>
    public static class AnalyticsHelper
    {
        public static Task TrackPageVisits(string pageName)
        {
            Console.WriteLine($"Analytics: page visit {pageName}");
            return Task.CompletedTask;
        }
    }
}
