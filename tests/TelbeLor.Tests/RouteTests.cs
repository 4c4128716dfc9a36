/*
 * Checks what notifications do and a few route pages, using the same Session commands. "notify"
 * hands the app a notification type with a JSON payload; the tests check which page each event or
 * destination name opens and that unknown ones leave the screen as it was. Route data is edited
 * through ContentTests.EditData before login to show how stops and times are drawn. Also covered:
 * analytics lines on page visits, the update page and the sample trips of MockApiPOS.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Plugin.Settings;
using TelbeLor.Clases;
using TelbeLor.Domain.Services;
using Xunit;

namespace TelbeLor.Tests
{
    public class RouteTests
    {
        [Fact]
        public void NotificationTapsPushTheirPage()
        {
            using var session = new Session();
            session.LogIn();
            Assert.StartsWith("== Viagens [PassengerRoutesListPage]", session.Do("notify PushNotification {\"Event\":\"new_route\"}"));
            session.Do("back");
            // The rating page shows the driver, plate and route id taken from the payload.
            var rating = session.Do("notify RouteCompletionNotification {\"DestinationPageName\":\"rating-page\",\"VehicleId\":7,\"VehicleLicensePlate\":\"AA-12-BB\",\"DriverName\":\"Carlos Mendes\",\"RouteId\":3}");
            Assert.StartsWith("== Avaliar [RatingPage]\nMotorista: Carlos Mendes\nMatrícula: AA-12-BB\nViagem: 3", rating);
            Assert.StartsWith("== Viagens [PassengerRoutesListPage]", session.Do("notify RouteCompletionNotification {\"DestinationPageName\":\"routes-list\"}"));
            Assert.StartsWith("== Línea 12 - Centro [ActualRoutePage]", session.Do("notify StopArrived {\"DestinationPageName\":\"routes-map\"}"));
            // Screen holds the last screen text; an unknown event and the name route-map, not
            // routes-map, must leave it unchanged.
            var before = session.Screen;
            Assert.Equal(before, session.Do("notify PushNotification {\"Event\":\"other\"}"));
            Assert.Equal(before, session.Do("notify StopArrived {\"DestinationPageName\":\"route-map\"}"));
        }

        [Fact]
        public void CustomNotificationsReplaceTheMainPage()
        {
            using var session = new Session();
            session.LogIn();
            // A custom notification changes nothing at once; the sleeps give the delayed page
            // switch time to happen before show reads the screen, so shortening them can make the
            // test fail.
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("notify CustomNotification {\"Event\":\"donation\"}"));
            System.Threading.Thread.Sleep(4000);
            Assert.StartsWith("== Início [HomePage]", session.Do("show"));
            Assert.Contains("Olá Ana", session.Do("menu"));
            session.Do("notify CustomNotification {\"Event\":\"new_route\",\"DestinationPageName\":\"route-map\"}");
            System.Threading.Thread.Sleep(6500);
            Assert.StartsWith("== Línea 12 - Centro [ActualRoutePage]", session.Do("show"));
            var before = session.Screen;
            Assert.Equal(before, session.Do("notify CustomNotification {\"Event\":\"stop_now\"}"));
        }

        [Fact]
        public void CurrentRouteMarksItsStopsAndShowsDepartureAndArrival()
        {
            using var session = new Session();
            // Departure 09:15 plus the 50 minute duration gives the 10:05 arrival shown. The marks
            // follow stop names, not positions: Panteón Congregación gets ↑ and Recoleta ← here,
            // and again when the order changes in the next test.
            ContentTests.EditData(session, d => d["routes"][0] = JsonNode.Parse("{\"id\":1,\"TypeStr\":\"Línea 5\",\"Stop\":[{\"Name\":\"Panteón Congregación\"},{\"Name\":\"Recoleta\"},{\"Name\":\"Retiro\"}],\"My_Departure_Time\":\"09:15:00\",\"Duration_Time\":\"00:50:00\"}"));
            session.LogIn();
            var route = session.Do("notify StopArrived {\"DestinationPageName\":\"routes-map\"}");
            Assert.Contains("Línea 5\n  ↑\n  Panteón Congregación\n  ←\n  Recoleta\n  Retiro\n09:15\n10:05\n", route);
        }

        [Fact]
        public void CurrentRouteWithoutTimesShowsItsStopsAndAMissingRouteAnAlert()
        {
            using var session = new Session();
            ContentTests.EditData(session, d => d["routes"][0] = JsonNode.Parse("{\"id\":1,\"TypeStr\":\"Línea 5\",\"Stop\":[{\"Name\":\"Recoleta\"},{\"Name\":\"Retiro\"},{\"Name\":\"Panteón Congregación\"}]}"));
            session.LogIn();
            var route = session.Do("notify StopArrived {\"DestinationPageName\":\"routes-map\"}");
            // With no times the screen ends right after the last stop.
            Assert.EndsWith("Línea 5\n  ←\n  Recoleta\n  Retiro\n  ↑\n  Panteón Congregación\n", route);
            ContentTests.EditData(session, d => d["routes"][0]["id"] = 2);
            // With the route's id changed to 2, the same notification gives the connection alert.
            Assert.Contains("ALERT TelbeVia: Não foi possível conectar ao servidor, por favor tente mais tarde. [Ok]", session.Do("back", "notify StopArrived {\"DestinationPageName\":\"routes-map\"}"));
        }

        [Fact]
        public void PromotionsListAndRouteLineRecordTheirVisits()
        {
            using var session = new Session();
            session.LogIn();
            var promotions = session.Do("open PromotionsListPage");
            Assert.Contains("  Calças de ganga", promotions);
            // Printed checks the app's printed output; the recorded names differ from the page
            // class names.
            Assert.True(Session.Printed("Analytics: page visit PromotionsList"));
            Assert.StartsWith("== Linha [RouteLinePage]", session.Do("back", "open RouteLinePage"));
            Assert.True(Session.Printed("Analytics: page visit SelectedLinePage"));
        }

        [Fact]
        public void UpdatePageOpensTheStoreAndContinueLeavesIt()
        {
            using var session = new Session();
            session.LogIn();
            var update = session.Do("open UpdatePage");
            Assert.Contains("(Atualizar)\n(Continuar)", update);
            // back leaves the update page on screen; only Continuar leaves it.
            Assert.StartsWith("== Atualização [UpdatePage]", session.Do("back"));
            Assert.Contains("OPENED " + ConstValues.STORE_URL, session.Do("tap Atualizar"));
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("tap Continuar"));
            // Continuar stores USER_UPDATED_APP as true in the settings.
            Assert.True(CrossSettings.Current.GetValueOrDefault(ConstValues.USER_UPDATED_APP, false));
        }

        [Fact]
        public async System.Threading.Tasks.Task SampleTripsHaveTheirStops()
        {
            // The sample data has one trip with three stops and four stops from 14:00 to 15:30.
            var trips = await MockApiPOS.GetMockTrips();
            Assert.Equal(3, Assert.Single(trips).Stops.Count);
            var stops = MockApiPOS.GetMockStops();
            Assert.Equal(4, stops.Count);
            Assert.Equal(new TimeSpan(14, 0, 0), stops.First().Schedule);
            Assert.Equal(new TimeSpan(15, 30, 0), stops.Last().Schedule);
        }
    }
}
