/*
 * The four notification classes add no members. They differ only by type, and each carries the
 * same NotificationExtra payload.
 */
namespace TelbeLor.Domain.Models.FirebaseModels
{
    /// <summary>
    /// A push notification the passenger tapped, with what its Extra payload says.
    /// </summary>
    public abstract class NotificationBase
    {
        public NotificationExtra Extra { get; set; }
    }

    /// <summary>
    /// Fields that are not set keep their defaults: null for the strings, 0 for VehicleId and
    /// RouteId.
    /// </summary>
    public class NotificationExtra
    {
        public string Event { get; set; }

        public string DestinationPageName { get; set; }

        public int VehicleId { get; set; }

        public string VehicleLicensePlate { get; set; }

        public string DriverName { get; set; }

        public int RouteId { get; set; }
    }

    public class PushNotification : NotificationBase
    {
    }

    public class RouteCompletionNotification : NotificationBase
    {
    }

    public class StopArrived : NotificationBase
    {
    }

    public class CustomNotification : NotificationBase
    {
    }
}
