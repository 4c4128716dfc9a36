/*
 * A rating screen that shows driver, licence plate and route id as fixed labels, and keeps the
 * vehicle and route ids as read-only properties.
 */
using Xamarin.Forms;

namespace TelbeLor.Infraestructure.AppPOS
{
    /// <summary>
    /// Rating of a finished route: the vehicle, its driver and the route.
    /// </summary>
    public class RatingPage : ContentPage
    {
        /// <summary>
        /// The plate and driver name are only shown, not kept; a null one shows just its label
        /// prefix.
        /// </summary>
        public RatingPage(int vehicleId, string vehicleLicensePlate, string driverName, int routeId)
        {
            VehicleId = vehicleId;
            RouteId = routeId;
            Title = "Avaliar";
            Content = new StackLayout
            {
                Children =
                {
                    new Label { Text = "Motorista: " + driverName },
                    new Label { Text = "Matrícula: " + vehicleLicensePlate },
                    new Label { Text = "Viagem: " + routeId }
                }
            };
        }

        public int VehicleId { get; }

        public int RouteId { get; }
    }
}
