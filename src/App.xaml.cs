/*
 * Starts the Prism app. Prism calls RegisterTypes before OnInitialized, so the API service and
 * every page are in the container before the first navigation. That first navigation goes to the
 * page registered as StartupPage.
 */
using Prism;
using Prism.Ioc;
using TelbeLor.Infraestructure.AppPOS;
using TelbeLor.Interfaces;
using TelbeLor.Pages;
using TelbeLor.Services;
using TelbeLor.ViewModels;
using TelbeLor.Views;
using Xamarin.Forms;

namespace TelbeLor
{
    /// <summary>
    /// The app the phone starts: it registers the API service and every page for navigation,
    /// then opens the startup page, which picks login or the main page.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Passes null as the platform initializer.
        /// </summary>
        public App() : this(null)
        {
        }

        /// <summary>
        /// A platform project can pass its own initializer here to add registrations next to the
        /// ones in RegisterTypes.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        protected override async void OnInitialized()
        {
            // Loads the App.xaml resources before any page is created, so pages can use them.
            InitializeComponent();

            // The string is matched against the names pages are registered under; StartupPage is
            // registered below by its class name, so renaming that class changes this key.
            await NavigationService.NavigateAsync("StartupPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered once for the whole app, so every resolve of IApiService returns the same
            // ApiService, including the one in PromotionsListPageViewModel.
            containerRegistry.RegisterSingleton<IApiService, ApiService>();

            // Each page is registered under its class name, and Prism pairs it with a view model
            // chosen by naming convention.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<MainNavigationPage>();
            containerRegistry.RegisterForNavigation<MainMasterDetailPage>();
            containerRegistry.RegisterForNavigation<StartupPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<TermsPage>();
            containerRegistry.RegisterForNavigation<ForgotPasswordRequest>();
            containerRegistry.RegisterForNavigation<ForgotPasswordConfirmation>();
            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<NewsPage>();
            containerRegistry.RegisterForNavigation<NewsDetailPage>();
            containerRegistry.RegisterForNavigation<PromoPage>();
            containerRegistry.RegisterForNavigation<ShopLocationsPage>();
            containerRegistry.RegisterForNavigation<ShopLocationDetailPage>();
            containerRegistry.RegisterForNavigation<CustomerCardPage>();
            containerRegistry.RegisterForNavigation<ProfilePage>();
            containerRegistry.RegisterForNavigation<ChangePassword>();
            containerRegistry.RegisterForNavigation<ChangePasswordPage>();
            containerRegistry.RegisterForNavigation<NewProductsPage>();
            // DayProductPage is bound to NewProductsPageViewModel instead of the view model its
            // own name would select by convention.
            containerRegistry.RegisterForNavigation<DayProductPage, NewProductsPageViewModel>();
            containerRegistry.RegisterForNavigation<DayProductDetailPage>();
            containerRegistry.RegisterForNavigation<PromotionsListPage>();
            containerRegistry.RegisterForNavigation<RouteLinePage>();
            containerRegistry.RegisterForNavigation<UpdatePage>();
        }
    }
}
