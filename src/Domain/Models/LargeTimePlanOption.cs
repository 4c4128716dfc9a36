using System;

namespace TelbeLor.Domain.Models
{
    /// <summary>
    /// A time of the route as the page shows it, hours and minutes.
    /// </summary>
    public class LargeTimePlanOption
    {
        public LargeTimePlanOption(TimeSpan time)
        {
            Time = time;
        }

        public TimeSpan Time { get; }

        public string Text => Time.ToString(@"hh\:mm");
    }
}
