/*
 * Backs the customer card screen. Each navigation to the page, and each run of the refresh
 * command, calls LoadCard, which fetches the points balance, the rank table and the purchase link
 * in that order. The QR code is read once, from the stored card setting, at construction.
 * IsLoading is set around the load, and IsNotLoading changes with it. The link command opens the
 * purchase page through the system launcher, or shows an alert when it cannot.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace TelbeLor.ViewModels
{
    /// <summary>
    /// The customer card: the card's codes, the points balance and the point ranks, with the
    /// highest rank the balance reaches highlighted.
    /// </summary>
    public class CustomerCardPageViewModel : ViewModelBase
    {
        private readonly IApiService _apiService;
        private readonly IPageDialogService _dialogService;
        private bool _isLoading;
        private ObservableCollection<PointRanksHelper> _pointsRankHOC;
        private string _qrCode;
        private double _balance;
        private string _linkCompras;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
                // IsNotLoading has no setter of its own, so its change must be raised here for
                // bindings to update.
                RaisePropertyChanged(nameof(IsNotLoading));
            }
        }

        public bool IsNotLoading => !IsLoading;

        public ObservableCollection<PointRanksHelper> PointsRankHOC
        {
            get => _pointsRankHOC;
            set => SetProperty(ref _pointsRankHOC, value);
        }

        public string QRCode
        {
            get => _qrCode;
            set => SetProperty(ref _qrCode, value);
        }

        public double Balance
        {
            get => _balance;
            set => SetProperty(ref _balance, value);
        }

        public string LinkCompras
        {
            get => _linkCompras;
            set => SetProperty(ref _linkCompras, value);
        }

        public DelegateCommand CustomerCardRefresh { get; }

        public DelegateCommand<string> NavigateLinkCommand { get; }

        public CustomerCardPageViewModel(INavigationService navigationService, IApiService apiService, IPageDialogService dialogService) : base(navigationService)
        {
            Title = "O Meu Cartão";
            _apiService = apiService;
            _dialogService = dialogService;
            QRCode = Settings.Ccard;
            CustomerCardRefresh = new DelegateCommand(LoadCard);
            NavigateLinkCommand = new DelegateCommand<string>(NavigateLink);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            LoadCard();
        }

        private async void LoadCard()
        {
            IsLoading = true;
            var points = await _apiService.GetUserPoints();
            // When the points call fails, the last stored balance is shown instead.
            Balance = points.Success ? points.Obj : Settings.Balance;

            // Thresholds are compared as numbers parsed with the invariant culture, so "1000"
            // sorts after "250" and not as text.
            var ranks = (await _apiService.GetPointsRankRanges())
                .Select(r => new PointRanksHelper { Points = r.Points, PointsValue = r.PointsValue })
                .OrderBy(r => double.Parse(r.Points, CultureInfo.InvariantCulture))
                .ToList();
            // The last rank at or under the balance is the highest one reached. With thresholds 0,
            // 250 and 1000 and a balance of 400, only the 250 rank is highlighted. Below the
            // lowest threshold, none is.
            var reached = ranks.LastOrDefault(r => double.Parse(r.Points, CultureInfo.InvariantCulture) <= Balance);
            if (reached != null)
                reached.IsHighlighted = true;
            PointsRankHOC = new ObservableCollection<PointRanksHelper>(ranks);

            var links = await _apiService.GetSettings("comprasurl", "WEBSITELINK");
            // A failed or empty settings answer leaves the link null, which NavigateLink treats as
            // not openable.
            LinkCompras = links.Obj?.FirstOrDefault();
            IsLoading = false;
        }

        private async void NavigateLink(string link)
        {
            if (!string.IsNullOrEmpty(link) && await Launcher.CanOpenAsync(link))
                await Launcher.OpenAsync(link);
            else
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a página de compras", "Ok");
        }
    }
}
