/*
 * A route from the API: its type as text, its stops, and two times, either of which can be null.
 */
using System;
using System.Collections.Generic;

namespace TelbeLor.Domain.ServicesResponse
{
    public class RouteResponse
    {
        public string TypeStr { get; set; }

        public List<StopsResponse> Stop { get; set; }

        public TimeSpan? My_Departure_Time { get; set; }

        public TimeSpan? Duration_Time { get; set; }
    }
}
