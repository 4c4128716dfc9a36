/*
 * Maps one bus stop from JSON: id, schedule text, stop text and the allow_travel flag, plus a
 * TimeSpan Schedule that carries no JsonProperty attribute.
 */
using System;
using TelbeLor.Domain.Models;
using Newtonsoft.Json;

namespace TelbeLor.Domain.ServicesResponse
{
    public class BusStopResponse : ObservableObject
    {
        [JsonProperty(PropertyName = "id")]
        public string idString { get; set; }

        [JsonProperty(PropertyName = "schedule")]
        public string sheduleTime { get; set; }

        [JsonProperty(PropertyName = "stop")]
        public string stop { get; set; }

        private bool isAllow;

        [JsonProperty(PropertyName = "allow_travel")]
        public bool AllowTravel
        {
            get { return isAllow; }
            // Only AllowTravel raises change notifications, and only on a real change, because
            // setting the same value returns early.
            set
            {
                if (isAllow == value)
                    return;

                isAllow = value;
                OnPropertyChanged();
            }
        }

        public TimeSpan Schedule { get; set; }

    }
}
