/*
 * Backs the master-detail menu: it shows the customer's first name and point balance, opens a news
 * web page, and logs out. The balance arrives in two steps. Opening the menu asks the API for
 * points, and the new value comes back through GetPointsEvent on the event aggregator, which
 * GetNewPoints writes to Balance. The constructor reads the stored social account before
 * returning, so _account is set before Logout can run.
 */
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace TelbeLor.ViewModels
{
    public class MainMasterDetailPageViewModel : ViewModelBase
    {
        Account _account;
        private IPageDialogService _dialogService;
        IApiService _apiService;
        IEventAggregator _eventAggregator;
        double _balance;
        string _customerName;
        bool _isMenuPresented;
        public bool IsMenuPresented
        {
            get => _isMenuPresented;
            set
            {
                // The points request fires only when the menu opens. It is not awaited, so the
                // setter returns before the request finishes.
                if (value)
                    AskForPoints();
                SetProperty(ref _isMenuPresented, value);
            }
        }
        public string CustomerName { get => _customerName; set => SetProperty(ref _customerName, value); }

        public double Balance { get => _balance; set => SetProperty(ref _balance, value); }

        //Commands
        public DelegateCommand<string> NavigateCommand { get; set; }
        public DelegateCommand NovidadesCommand { get; set; }
        public DelegateCommand LogoutCommand { get; set; }

        public MainMasterDetailPageViewModel(INavigationService navigationService,
                             IPageDialogService dialogService,
                             IApiService apiService,
                             IEventAggregator eventAggregator) : base(navigationService)
        {
            // Keeps the text before the first space of the stored name. A name with no space is
            // kept whole.
            CustomerName = Settings.CName.Split(' ')[0];
            
            NavigateCommand = new DelegateCommand<string>(Navigate);
            LogoutCommand = new DelegateCommand(Logout);
            NovidadesCommand = new DelegateCommand(NovidadesWebpage);

            _dialogService = dialogService;
            _apiService = apiService;
            _eventAggregator = eventAggregator;

            _eventAggregator.GetEvent<GetPointsEvent>().Subscribe(GetNewPoints);

            // Blocks until the stored account is read, so Logout knows whether a social account
            // exists. The read runs on the thread pool, as its continuations would wait for the
            // blocked UI thread.
            Task.Run(() => LoadDataFromSecureStorage()).Wait();
        }

        private async void NovidadesWebpage()
        {
            var siteLinkConfiguration = await _apiService.GetSettings("novidadesurl", "WEBSITELINK");
            // If the settings return no value, a fixed site address is used instead.
            var url = siteLinkConfiguration.Obj.FirstOrDefault() ?? "https://telbeviastore.com/";

            if (await Launcher.CanOpenAsync(new Uri(url)))
                await Launcher.OpenAsync(new Uri(url));
            else
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a pagina das novidades", "Ok");
        }

        private async Task LoadDataFromSecureStorage()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.AppName);
            _account = accounts.FirstOrDefault();
        }

        /// <summary>
        /// Clears the stored token and customer card. Stored accounts are removed only if one was
        /// found at construction. Then it navigates with an absolute path, which resets the stack
        /// to the login page.
        /// </summary>
        void Logout()
        {
            Settings.TokenValue = string.Empty;
            Settings.Ccard = string.Empty;

            if (_account != null)
                SecureStorageAccountStore.RemoveAccounts();
            
            Navigate("/NavigationPage/LoginPage");
        }

        void Navigate(string name)
        {
            NavigationService.NavigateAsync(name);
        }

        async void AskForPoints()
        {
            // The returned value is discarded. The balance is updated only when GetPointsEvent is
            // published.
            await _apiService.GetUserPoints();
        }

        void GetNewPoints(double points)
        {
            Balance = points;
        }
        

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

        }

        public override void OnNavigatingTo(NavigationParameters parameters)
        { base.OnNavigatingTo(parameters); }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
    }
}
