/*
 * Checks the content pages fed by the API: the main page greeting and points message, the menu,
 * news, promotions, shops on the map, the customer card and products. Between steps the tests
 * rewrite the API's JSON data file with EditData, so the next load shows whether a page really
 * asks the server again (refresh, swipe down, a new login, the timed news reload). ViewModelOf
 * reaches past the screen text to the visible page's bound view model for what text can't show,
 * such as highlight flags or the decimal separator.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using TelbeLor.ViewModels;
using Xunit;

namespace TelbeLor.Tests
{
    public class ContentTests
    {
        /// <summary>Changes the API stand-in's data file, as its owner would.</summary>
        internal static void EditData(Session session, Action<JsonNode> edit)
        {
            var data = JsonNode.Parse(File.ReadAllText(session.DataFile));
            edit(data);
            File.WriteAllText(session.DataFile, data.ToJsonString());
        }

        /// <summary>
        /// Sets the first customer's points; called before LogIn, the first load already shows the
        /// new value.
        /// </summary>
        static void SetPoints(Session session, double points) => EditData(session, d => d["customers"][0]["points"] = points);

        /// <summary>
        /// The cast throws InvalidCastException when the visible page is bound to another type, so
        /// call it only with that page on screen.
        /// </summary>
        static T ViewModelOf<T>(Session session) => (T)Phone.Screen.VisiblePage(session.Phone.App.MainPage).BindingContext;

        [Fact]
        public void MainPageGreetsWithPointsLinksAndNews()
        {
            using var session = new Session();
            var main = session.LogIn();
            Assert.Contains("Olá Ana!", main);
            // 40.50 points, as the card shows, leave 100 − 40.50 = 59.50 to the discount; [.,]
            // lets either decimal separator match, so the check holds under any culture.
            Assert.Matches(@"Faltam 59[.,]50 pontos para obteres o teu desconto", main);
            Assert.Contains("  Nova coleção de inverno", main);
            Assert.Contains("OPENED https://telbeviastore.com/mulher", session.Do("tap MULHER"));
            Assert.Contains("OPENED https://telbeviastore.com/homem", session.Do("tap HOMEM"));
            Assert.Contains("OPENED https://telbeviastore.com/kids", session.Do("tap KIDS"));
            Assert.Contains("OPENED https://telbeviastore.com/comprar", session.Do("tap Compra Já!"));
            Assert.Contains("OPENED https://telbeviastore.com/novidades/descontos", session.Do("tap Semana dos descontos"));
            // The edited title must appear only after refresh, which proves the page reloads from
            // the server.
            EditData(session, d => d["news"][0]["Title"] = "Coleção de primavera");
            Assert.Contains("  Coleção de primavera", session.Do("refresh"));
        }

        /// <summary>
        /// Each text is a regex; 99 points gives the singular "Falta 1,00 ponto", 98 the plural,
        /// and 100 or more no missing amount at all.
        /// </summary>
        [Theory]
        [InlineData(0, "Ainda não tens pontos")]
        [InlineData(99, "Falta 1[.,]00 ponto para obteres o teu desconto")]
        [InlineData(98, "Faltam 2[.,]00 pontos para obteres o teu desconto")]
        [InlineData(100, "Troca-os por descontos.")]
        public void MainPageTellsWhatThePointsAreWorth(double points, string text)
        {
            using var session = new Session();
            SetPoints(session, points);
            Assert.Matches(text, session.LogIn());
        }

        [Fact]
        public void ANewLoginReadsThePointsAgain()
        {
            using var session = new Session();
            session.LogIn();
            SetPoints(session, 0);
            // Logging out and in again must read the changed points rather than keep the first
            // login's value.
            session.Do("menu", "tap SAIR");
            Assert.Contains("Ainda não tens pontos", session.LogIn());
        }

        [Fact]
        public void MenuOpensEachPage()
        {
            using var session = new Session();
            session.LogIn();
            var menu = session.Do("menu");
            Assert.Contains("Olá Ana", menu);
            // NOVIDADES opens a link in the browser instead of pushing a page.
            Assert.Contains("OPENED https://telbeviastore.com/novidades", session.Do("tap NOVIDADES"));
            Assert.StartsWith("== Notícias [NewsPage]", session.Do("menu", "tap EM DESTAQUE"));
            Assert.StartsWith("== Lojas [ShopLocationsPage]", session.Do("menu", "tap LOJAS"));
            Assert.StartsWith("== O Meu Cartão [CustomerCardPage]", session.Do("menu", "tap O MEU CARTÃO"));
            Assert.StartsWith("== Perfil de Utilizador [ProfilePage]", session.Do("menu", "tap PERFIL"));
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("menu", "tap INÍCIO"));
        }

        [Fact]
        public void NewsListOpensTheItemsUrlAndDetailOpensWithoutAnItem()
        {
            using var session = new Session();
            session.LogIn();
            var news = session.Do("menu", "tap EM DESTAQUE");
            Assert.Contains("  Semana dos descontos", news);
            Assert.Contains("OPENED https://telbeviastore.com/novidades/inverno", session.Do("tap Nova coleção de inverno"));
            // Opening the detail page with no item chosen must still show it.
            Assert.StartsWith("== Noticias [NewsDetailPage]", session.Do("open NewsDetailPage"));
        }

        [Fact]
        public void NewsListReloadsOnReturnOnlyWhenOlderThanFiveMinutes()
        {
            using var session = new Session();
            session.LogIn();
            session.Do("menu", "tap EM DESTAQUE", "open NewsDetailPage");
            EditData(session, d => d["news"][0]["Title"] = "Coleção de primavera");
            // Returning within five minutes keeps the old list, even though the data changed.
            Assert.Contains("Nova coleção de inverno", session.Do("back"));
            var viewModel = ViewModelOf<NewsPageViewModel>(session);
            // Ages the private _lastUpdatedAt to six minutes ago so the next return reloads; if
            // that field is renamed, GetField gives null and SetValue throws
            // NullReferenceException.
            typeof(NewsPageViewModel).GetField("_lastUpdatedAt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, DateTime.Now.AddMinutes(-6));
            session.Do("open NewsDetailPage");
            Assert.Contains("Coleção de primavera", session.Do("back"));
        }

        [Fact]
        public void PromotionsShowPricesAndDiscountAndOpenTheirLink()
        {
            using var session = new Session();
            // Blanking the third promotion's link before login makes tapping it give the alert
            // checked at the end.
            EditData(session, d => d["promotions"][2]["UrlLink"] = "");
            session.LogIn();
            var promotions = session.Do("open PromoPage");
            // The 50% discount halves the price: 39.90 becomes 19.95.
            Assert.Matches(@"  50%\n  Camisola de lã\n  39[.,]90€\n  19[.,]95€", promotions);
            Assert.Contains("OPENED https://telbeviastore.com/promocoes/calcas", session.Do("tap Calças de ganga"));
            Assert.Contains("ALERT TelbeVia: Não é possível abrir a promoção [Ok]", session.Do("tap Cachecol"));
        }

        [Fact]
        public void ShopDetailShowsTheStoreOnTheMapAndCallsIt()
        {
            using var session = new Session();
            session.LogIn();
            Assert.Contains("  TelbeVia Porto", session.Do("menu", "tap LOJAS"));
            var detail = session.Do("tap TelbeVia Porto");
            // The line reflects the map's type, its single Place pin and a visible region centred
            // on the store with a 150 m radius.
            Assert.Contains("map Hybrid, pins: Place \"TelbeVia Porto\" (41.1496, -8.6065), region: (41.1496, -8.6065) 150 m", detail);
            Assert.Contains("4000-442", detail);
            Assert.Contains("OPENED tel:223456789", session.Do("tap 223456789"));
        }

        [Fact]
        public void StoreCoordinatesAreReadUnderACommaCulture()
        {
            using var session = new Session();
            session.LogIn();
            // pt-PT uses a comma decimal separator, so the coordinates shown with a point prove
            // they are read the same under any culture.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pt-PT");
            try
            {
                var detail = session.Do("menu", "tap LOJAS", "tap TelbeVia Chiado");
                Assert.Contains("pins: Place \"TelbeVia Chiado\" (38.7107, -9.142)", detail);
                Assert.Equal(",", ViewModelOf<ShopLocationDetailPageViewModel>(session).DecimalSeparator);
            }
            finally
            {
                // DefaultThreadCurrentCulture is process-wide, so it is reset even when an assert
                // fails, or later tests would run under pt-PT.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void CustomerCardShowsCodesRanksAndBalance()
        {
            using var session = new Session();
            session.LogIn();
            var card = session.Do("menu", "tap O MEU CARTÃO");
            Assert.Contains("barcode QR_CODE 180x180: 2100000012345", card);
            Assert.Contains("barcode CODE_128 180x24: 2100000012345", card);
            Assert.Matches(@"Pontos Atuais:\n40[.,]50", card);
            // 40.50 points reach no rank, so nothing is highlighted; with 300 points only the 250
            // rank is, the highest reached, not every rank below it.
            Assert.DoesNotContain(ViewModelOf<CustomerCardPageViewModel>(session).PointsRankHOC, r => r.IsHighlighted);
            Assert.Contains("OPENED https://telbeviastore.com/comprar", session.Do("tap Faz a tua Compra!"));
            EditData(session, d => d["ranks"][0]["PointsValue"] = "20€");
            // swipe down reloads the ranks, so the edited value shows.
            Assert.Contains("20€", session.Do("swipe down"));
        }

        [Fact]
        public void CustomerCardHighlightsTheHighestRankReached()
        {
            using var session = new Session();
            SetPoints(session, 300);
            session.LogIn();
            session.Do("menu", "tap O MEU CARTÃO");
            var highlighted = ViewModelOf<CustomerCardPageViewModel>(session).PointsRankHOC.Where(r => r.IsHighlighted).Select(r => r.Points);
            Assert.Equal(new[] { "250" }, highlighted);
        }

        [Fact]
        public void CardOpensFromLoginAfterTheSessionEnded()
        {
            using var session = new Session();
            session.LogIn();
            session.StartServer();
            // After the server and the phone restart, the card must open from the first screen
            // without logging in again.
            Assert.Contains("(O Meu Cartão)", session.StartPhone());
            Assert.Contains("barcode CODE_128 180x24: 2100000012345", session.Do("tap O Meu Cartão"));
        }

        [Fact]
        public void NewAndDayProductsOpenTheirUrl()
        {
            using var session = new Session();
            session.LogIn();
            Assert.Contains("  Botas de couro", session.Do("open NewProductsPage"));
            Assert.Contains("OPENED https://telbeviastore.com/produtos/botas", session.Do("tap Botas de couro"));
            session.Do("back");
            // Each product page is left with back before the next is opened.
            Assert.StartsWith("== Novidades [DayProductPage]", session.Do("open DayProductPage"));
            Assert.Contains("OPENED https://telbeviastore.com/produtos/casaco", session.Do("tap Casaco acolchoado"));
            session.Do("back");
            Assert.StartsWith("== Produto do Dia [DayProductDetailPage]", session.Do("open DayProductDetailPage"));
        }
    }
}
