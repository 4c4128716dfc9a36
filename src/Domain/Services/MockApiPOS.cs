/*
 * Builds hard-coded trips and bus stops in memory, with no network access, so pages can be filled
 * without a server. GetMockTrips returns an already completed task holding a single trip of three
 * stops, and GetMockStops returns four stops directly. Every stop is a plain BusStopResponse with
 * a fixed time, and neither method sets idString or AllowTravel on any of them.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using TelbeLor.Domain.Models;
using TelbeLor.Domain.Models.Luggage;
using TelbeLor.Domain.ServicesResponse;
using TelbeLor.Domain.ViewModels;

namespace TelbeLor.Domain.Services
{
    public class MockApiPOS
    {

        /// <summary>
        /// Wraps the list in Task.FromResult, so an awaiting caller resumes at once with no I/O.
        /// </summary>
        public static Task<ObservableCollection<Trip>>
            GetMockTrips()
        {
            var fakeTrip = new ObservableCollection<Trip>();
            // This first stop gets only a Schedule of 14:35, so its stop text and sheduleTime both
            // stay null.
            var test = new BusStopResponse();
            test.Schedule = new TimeSpan(14, 35, 0);
            var stop = new BusStopResponse();
            stop.Schedule = new TimeSpan(15, 0, 0);
            stop.stop = "Av. San Martin ∙ Av. Corrientes";

            var stop2 = new BusStopResponse();
            stop2.Schedule = new TimeSpan(15, 30, 0);
            stop2.stop = "Corrientes 132";

            // The returned collection holds only this trip, with IsLuggage and IsSeat both true
            // and stops timed 14:35, 15:00 and 15:30.
            fakeTrip.Add(new Trip
            {
                IsLuggage = true,
                IsSeat = true,
                Stops = new ObservableCollection<BusStopResponse>{test, stop, stop2}
            });

            var fakeTrip2 = new ObservableCollection<Trip>();
            
            var stop3 = new BusStopResponse();
            stop3.Schedule = new TimeSpan(15, 07, 0);
            stop3.stop = "Av. Cortes 123";

            var stop4 = new BusStopResponse();
            stop4.Schedule = new TimeSpan(15, 15, 0);
            stop4.stop = "Av. San Martin 4172";

            var stop5 = new BusStopResponse();
            stop5.Schedule = new TimeSpan(15, 30, 0);
            stop5.stop = "Av. Corrientes 2011";

            fakeTrip2.Add(new Trip
            {
                IsLuggage = true,
                IsSeat = false,
                Stops = new ObservableCollection<BusStopResponse>
                {
                    test,
                    stop, 
                    stop2,
                    stop3,
                    stop4,
                    stop5
                }
            });

            return Task.FromResult(fakeTrip);
        }

        /// <summary>
        /// Each stop sets both the sheduleTime string and a matching Schedule TimeSpan, for example
        /// "14:30" with 14:30:00, whereas GetMockTrips fills only Schedule. A new collection is
        /// built on every call, so changes made by one caller do not reach the next.
        /// </summary>
        public static ObservableCollection<BusStopResponse> GetMockStops()
        {
            var stop = new BusStopResponse
            {
                sheduleTime = "14:00",
                stop = "Av. San Martin ∙ Av. Corrientes ∙ 5° Piso ∙ Avo. 3",
                Schedule = new TimeSpan(14,0,0)
            };

            var stop2 = new BusStopResponse
            {
                sheduleTime = "14:30",
                stop = "Guardo las maletas en el compartimento y me siento",
                Schedule = new TimeSpan(14, 30, 0)
            };

            var stop3 = new BusStopResponse
            {
                sheduleTime = "15:00",
                stop = "Supermercado La Tomate",
                Schedule = new TimeSpan(15, 0, 0)
            };

            var stop4 = new BusStopResponse
            {
                sheduleTime = "15:30",
                stop = "Juan Perez 123",
                Schedule = new TimeSpan(15, 30, 0)
            };

            return new ObservableCollection<BusStopResponse>
            {
                stop,
                stop2,
                stop3,
                stop4
            };
        }
    }
}
