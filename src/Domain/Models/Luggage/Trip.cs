/*
 * Models a trip: its ordered BusStopResponse stops plus the IsSeat and IsLuggage flags.
 */
using System.Collections.ObjectModel;
using TelbeLor.Domain.ServicesResponse;

namespace TelbeLor.Domain.Models.Luggage
{
    public class Trip : ObservableObject
    {
        public ObservableCollection<BusStopResponse> Stops { get; set; }
        public bool IsSeat { get; set; }
        public bool IsLuggage { get; set; }


    }
}
