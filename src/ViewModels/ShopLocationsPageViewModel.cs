/*
 * Lists the stores returned by IApiService. Navigating to the page reloads the list when it is
 * missing, empty or more than five minutes old, and RefreshCommand forces a reload. Tapping a
 * store passes it to the detail page under the "Store" key.
 */
using TelbeLor.Helpers.DTO;
using TelbeLor.Interfaces;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TelbeLor.ViewModels
{
    public class ShopLocationsPageViewModel : ViewModelBase
    {
        private ObservableCollection<MobileStore_DTO> _storesOC;
        private readonly IApiService _apiService;
        /// <summary>
        /// Set only after a successful load. Its default value makes the age check exceed five
        /// minutes on first use.
        /// </summary>
        private DateTime _lastUpdatedAt;
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        public ObservableCollection<MobileStore_DTO> StoreOC
        {
            get { return _storesOC; }
            set
            {
                SetProperty(ref _storesOC, value);
            }
        }
        public DelegateCommand<MobileStore_DTO> NavigateCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }
        public ShopLocationsPageViewModel(INavigationService navigationService,
            IApiService apiService) : base(navigationService)
        {
            Title = "Lojas";
            this.NavigateCommand = new DelegateCommand<MobileStore_DTO>(Navigate);
            this.RefreshCommand = new DelegateCommand(RefreshPromotions);
            _apiService = apiService;
        }
        private void Navigate(MobileStore_DTO item)
        {
            // The "Store" key must match what ShopLocationDetailPageViewModel reads in
            // OnNavigatingTo.
            NavigationService.NavigateAsync("ShopLocationDetailPage",new NavigationParameters() { { "Store", item } });
        }
        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            if (StoreOC == null)
            {
                await LoadStores();
            }
            else if (StoreOC.Count() == 0)
            {
                await LoadStores();
            }
            else if ((DateTime.Now - _lastUpdatedAt).TotalMinutes > 5)
            {
                await LoadStores();
            }
        }

        public async void RefreshPromotions()
        {
            await LoadStores();
        }

        public async Task LoadStores()
        {
            IsBusy = true;
            // Awaiting here hands control back to the caller, with IsBusy already true, before the
            // API call starts.
            await Task.Delay(1);
            var msg = await _apiService.GetStores().ConfigureAwait(true);
            // On failure the previous list and timestamp stay, so a later visit retries according
            // to the checks in OnNavigatedTo.
            if (msg.Success)
            {
                StoreOC = msg.Obj;
                _lastUpdatedAt = DateTime.Now;
            }
            IsBusy = false;
        }
    }
}
