/*
 * Shows a list of promotions fetched from the API service and opens a promotion's link through the
 * system launcher. Arriving on the page reloads the list only when it is missing, empty or last
 * fetched more than five minutes ago, while the refresh command always reloads. Both go through
 * LoadPromotions, which sets IsBusy around the fetch and records the fetch time.
 */
namespace TelbeLor.ViewModels
{
    using TelbeLor.Helpers.DTO;
    using TelbeLor.Interfaces;
    using Prism.Commands;
    using Prism.Navigation;
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    using Prism.Services;
    using System.Linq;
    using Xamarin.Essentials;

    public class PromoPageViewModel : ViewModelBase
    {
        private ObservableCollection<MobilePromotion_DTO> _promoOC;
        private IApiService _apiService;
        private IPageDialogService _dialogService;
        /// <summary>
        /// Local time of the last completed fetch, used only by OnNavigatedTo for the five-minute
        /// staleness check.
        /// </summary>
        private DateTime _lastUpdatedAt;
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public ObservableCollection<MobilePromotion_DTO> PromoOC
        {
            get => _promoOC;
            set => SetProperty(ref _promoOC, value);
        }
        public DelegateCommand<string> NavigateCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }

        public PromoPageViewModel(INavigationService navigationService, IApiService apiService, IPageDialogService dialogService) : base(navigationService)
        {
            Title = "Promoções";
            this.NavigateCommand = new DelegateCommand<string>(Navigate);
            this.RefreshCommand = new DelegateCommand(RefreshPromotions);
            _apiService = apiService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// The link must parse as an absolute URI and the launcher must report that it can open it.
        /// A relative, null or unsupported link shows an alert instead.
        /// </summary>
        private async void Navigate(string Url)
        {
            if (Uri.TryCreate(Url, UriKind.Absolute, out var uri) && await Launcher.CanOpenAsync(uri))
            {
                await Launcher.OpenAsync(uri);
            }
            else
            {
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a promoção", "Ok");
            }
        }


        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            if (PromoOC == null)
            {
                await LoadPromotions();
            }
            else if (PromoOC.Count() == 0)
            {
                await LoadPromotions();
            }
            else if ((DateTime.Now - _lastUpdatedAt).TotalMinutes > 5)
            {
                await LoadPromotions();
            }
        }

        public async void RefreshPromotions()
        {
            await LoadPromotions();
        }

        public async Task LoadPromotions()
        {
            IsBusy = true;
            // Yields once after IsBusy is set, before the fetch starts.
            await Task.Delay(1);
            // ConfigureAwait(true) resumes on the captured context, so PromoOC and IsBusy are set
            // there.
            PromoOC = await _apiService.GetPromotions().ConfigureAwait(true);
            _lastUpdatedAt = DateTime.Now;
            IsBusy = false;
        }
    }
}
