/*
 * Routes an opened notification to a page by matching its runtime type, then its Extra.Event or
 * Extra.DestinationPageName string. Custom notifications replace Application.Current.MainPage with
 * a new MasterApp shell after a delay. The other kinds navigate through NavigationService instead.
 * The handlers are async void, so OnNotificationOpened returns before any navigation happens, and
 * exceptions they throw never reach its caller.
 */
using System;
using TelbeLor.Domain.Models.FirebaseModels;
using TelbeLor.Infraestructure.AppPOS;
using Prism.Navigation;
using Xamarin.Forms;

namespace TelbeLor.Infraestructure
{
    public class FirebaseNotificationHandler
    {
        /// <summary>
        /// This switch has no default, so null or any type other than the four listed matches
        /// nothing and nothing happens. The first matching case wins, so the order matters if these
        /// types derive from one another.
        /// </summary>
        public static void OnNotificationOpened(NotificationBase intent)
        {
            switch (intent)
            {
                case PushNotification notification:
                    HandlePushNotification(notification);
                    break;


                case RouteCompletionNotification notification:
                    HandleRouteCompletionPush(notification);
                    break;

                case StopArrived notification:
                    HandleStopArrived(notification);
                    break;

                case CustomNotification notification:
                    HandleCustomNotification(notification);
                    break;
            }
        }

        private static async void HandleCustomNotification(CustomNotification notification)
        {
            // Waits four seconds before the MainPage is replaced, without blocking the caller's
            // thread; the rest resumes on the caller's context.
            await System.Threading.Tasks.Task.Delay(4000);

            // Matching is on exact strings; an event not listed, or a DestinationPageName not
            // listed under route_completion or new_route, leaves MainPage unchanged after the
            // wait.
            switch (notification.Extra.Event)
            {
                case "donation":
                    Application.Current.MainPage = new MasterApp(new HomePage(1)).CreateMainPage();
                    break;

                case "route_completion":
                    switch (notification.Extra.DestinationPageName)
                    {
                        case "route-map":
                            Application.Current.MainPage = new MasterApp(new ActualRoutePage()).CreateMainPage();
                            break;

                        case "routes-list":
                            Application.Current.MainPage = new MasterApp(new PassengerRoutesListPage()).CreateMainPage();
                            break;

                    }
                    break;

                case "stop_arrived":
                    Application.Current.MainPage = new MasterApp(new ActualRoutePage()).CreateMainPage();
                    break;

                case "new_route":
                    // For "new_route" this adds 2.5 seconds of waiting on top of the initial
                    // 4 seconds.
                    await System.Threading.Tasks.Task.Delay(2500);

                    switch (notification.Extra.DestinationPageName)
                    {
                        case "routes-list":
                            Application.Current.MainPage = new MasterApp(new PassengerRoutesListPage()).CreateMainPage();
                            break;

                        case "route-map":
                            Application.Current.MainPage = new MasterApp(new ActualRoutePage()).CreateMainPage();
                            break;
                    }
                    break;
            }
        }

        private static async void HandlePushNotification(PushNotification notification)
        {
            // Only the new_route event is handled and all others are ignored. Unlike
            // HandleCustomNotification there is no delay, and MainPage is kept while
            // NavigationService opens the list page.
            switch (notification.Extra.Event)
            {
                case "new_route":
                    await NavigationService.NavigateAsync(new PassengerRoutesListPage());
                    break;


            }
        }

        private static async void HandleRouteCompletionPush(RouteCompletionNotification notification)
        {
            // Matches DestinationPageName rather than Event; rating-page passes the vehicle id,
            // license plate, driver name and route id from Extra straight to RatingPage.
            switch (notification.Extra.DestinationPageName)
            {

                case "routes-list":
                    await NavigationService.NavigateAsync(new PassengerRoutesListPage());
                    break;
                case "rating-page":
                    await NavigationService.NavigateAsync(new RatingPage(notification.Extra.VehicleId, notification.Extra.VehicleLicensePlate, notification.Extra.DriverName, notification.Extra.RouteId));
                    break;

            }

        }

        private static async void HandleStopArrived(StopArrived notification)
        {
            switch (notification.Extra.DestinationPageName)
            {
                // Matches the exact string "routes-map" (plural), which differs from the
                // "route-map" key handled in HandleCustomNotification.
                case "routes-map":
                    await NavigationService.NavigateAsync(new ActualRoutePage());
                    break;

                case "rating-page":
                    await NavigationService.NavigateAsync(new RatingPage(notification.Extra.VehicleId, notification.Extra.VehicleLicensePlate, notification.Extra.DriverName, notification.Extra.RouteId));
                    break;

            }

        }


    }
}
