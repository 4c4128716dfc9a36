/*
 * Backs the home screen. It fetches four website links from the settings API and reloads the news
 * list when that list is missing, empty or more than five minutes old. It also turns a points
 * balance received through GetPointsEvent into flags for the discount views. OnNavigatedTo drives
 * the loading. LoadNews replaces NewsOC as a whole and stamps _lastUpdatedAt. GetNewPoints
 * compares Balance with the smallest rank threshold from the API, and the boolean setters keep the
 * derived Not and Below properties in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TelbeLor.Helpers;
using TelbeLor.Helpers.DTO;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using TelbeLor.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        private ObservableCollection<ItemListHelper> _newsOC;
        private IApiService _apiService;
        private readonly IPageDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set after each news fetch, and OnNavigatedTo reloads when more than five minutes have
        /// passed since then. Before the first load it holds DateTime.MinValue, so the age check is
        /// true on first arrival.
        /// </summary>
        private DateTime _lastUpdatedAt;
        public DelegateCommand RefreshCommand { get; set; }

        /// <summary>
        /// Rank thresholds sorted ascending by their numeric Points, so element 0 is the smallest
        /// threshold that GetNewPoints compares the balance against.
        /// </summary>
        private PointRanksHelper_DTO[] pointsRange;

        private bool _hasPoints;

        private bool _hasPointsAboveMinimalDiscount;

        private double _balance;

        private double _pointsNeededForMinimalDiscount;

        /// <summary>
        /// True when fewer than two points are missing to reach the smallest threshold. It is only
        /// recomputed when the balance is positive and below that threshold.
        /// </summary>
        private bool _pointsLessThan2;

        public bool PointsLessThan2
        {
            get { return _pointsLessThan2; }
            set { SetProperty(ref _pointsLessThan2, value); }
        }

        private string _linkHomem;

        public string LinkHomem
        {
            get { return _linkHomem; }
            set { SetProperty(ref _linkHomem, value); }
        }

        private string _linkMulher;

        public string LinkMulher
        {
            get { return _linkMulher; }
            set { SetProperty(ref _linkMulher, value); }
        }

        private string _linkKids;

        public string LinkKids
        {
            get { return _linkKids; }
            set { SetProperty(ref _linkKids, value); }
        }

        private string _linkCompras;

        public string LinkCompras
        {
            get { return _linkCompras; }
            set { SetProperty(ref _linkCompras, value); }
        }

        public double Balance
        {
            get { return _balance; }
            set { SetProperty(ref _balance, value); }
        }

        public double PointsNeededForMinimalDiscount
        {
            get { return _pointsNeededForMinimalDiscount; }
            set { SetProperty(ref _pointsNeededForMinimalDiscount, value); }
        }


        /// <summary>
        /// HasPointsNot and HasPointsBelowMinimalDiscount read _hasPoints and have no setters of
        /// their own. Raising them here is what keeps the view from showing stale values for them.
        /// </summary>
        public bool HasPoints
        {
            get => _hasPoints;
            set
            {
                if (SetProperty(ref _hasPoints, value))
                {
                    RaisePropertyChanged("HasPointsNot");
                    RaisePropertyChanged("HasPointsBelowMinimalDiscount");
                }
                

            }
        }

        /// <summary>
        /// Raises change notices for the two derived properties that read this field, for the same
        /// reason as HasPoints.
        /// </summary>
        public bool HasPointsAboveMinimalDiscount
        {
            get => _hasPointsAboveMinimalDiscount;
            set
            {
                if (SetProperty(ref _hasPointsAboveMinimalDiscount, value))
                {
                    RaisePropertyChanged("HasPointsAboveMinimalDiscountNot");
                    RaisePropertyChanged("HasPointsBelowMinimalDiscount");
                }
                


            }
        }

        /// <summary>
        /// True only when the user has some points but fewer than the smallest threshold, for
        /// example a balance of 7 against a threshold of 10.
        /// </summary>
        public bool HasPointsBelowMinimalDiscount
        {
            get => _hasPoints && HasPointsAboveMinimalDiscountNot;
        }

        public bool HasPointsAboveMinimalDiscountNot
        {
            get => !_hasPointsAboveMinimalDiscount;

        }

        public bool HasPointsNot
        {
            get => !_hasPoints;
        }

        private string _customerName;

        public string CustomerName
        {
            get { return _customerName; }
            set { SetProperty(ref _customerName, value); }
        }

        private string _dashboardDayProduct;

        public string DashboardDayProduct
        {
            get { return _dashboardDayProduct; }
            set { SetProperty(ref _dashboardDayProduct, value); }
        }


        private string _dashboardNews;

        public string DashboardNews
        {
            get { return _dashboardNews; }
            set { SetProperty(ref _dashboardNews, value); }
        }

        private string _dashboardPromo;

        public string DashboardPromo
        {
            get { return _dashboardPromo; }
            set { SetProperty(ref _dashboardPromo, value); }
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public ObservableCollection<ItemListHelper> NewsOC
        {
            get { return _newsOC; }
            set { SetProperty(ref _newsOC, value); }
        }

        public DelegateCommand<ItemListHelper> NavigateCommand { get; set; }
        public DelegateCommand<string> NavigateLinkCommand { get; set; }
        public DelegateCommand<string> NavigateInsideCommand { get; set; }

        public MainPageViewModel(INavigationService navigationService, IApiService apiService,
            IPageDialogService dialogService, IEventAggregator eventAggregator) :
            base(navigationService)
        {
            Title = "TelbeVia";
            // Keeps only the text before the first space, so "First Last" becomes "First". A name
            // with no space is kept whole.
            CustomerName = Settings.CName.Split(' ')[0];
            NavigateCommand = new DelegateCommand<ItemListHelper>(Navigate);
            RefreshCommand = new DelegateCommand(RefreshNews);
            NavigateLinkCommand = new DelegateCommand<string>(NavigateLink);
            NavigateInsideCommand = new DelegateCommand<string>(NavigateInside);
            _apiService = apiService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            // Balance updates reach this view model through this event. Each published value
            // reruns GetNewPoints.
            _eventAggregator.GetEvent<GetPointsEvent>().Subscribe(GetNewPoints);
        }

        private void NavigateInside(string link)
        {
            // The string is handed to Prism as a navigation path, and the returned task is not
            // awaited.
            NavigationService.NavigateAsync(link);
        }

        /// <summary>
        /// A null link falls back to the default shop address. Whether the launcher refuses the
        /// address or throws, the same alert is shown.
        /// </summary>
        private async void NavigateLink(string link)
        {
            try
            {
                string url = link ?? "https://shop.example/";
                if (await Launcher.CanOpenAsync(url))
                {
                    await Launcher.OpenAsync(url);
                    
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a página desta Novidade",
                        "Ok");
                }
            }
            catch
            {
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a página desta Novidade", "Ok");
            }
        }

        /// <summary>
        /// Same flow as NavigateLink, but the address comes from the tapped item's UrlLink.
        /// </summary>
        private async void Navigate(ItemListHelper item)
        {
            try
            {
                string url = item.UrlLink ?? "https://shop.example/";
                if (await Launcher.CanOpenAsync(url))
                {
                    await Launcher.OpenAsync(url);
                    
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a página desta Notícia",
                        "Ok");
                }
            }
            catch
            {
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a página desta Notícia", "Ok");
            }
            
        }

        /// <summary>
        /// Runs on every arrival at the page: the links come first, then the points request, then
        /// up to two news loads, and IsBusy is cleared at the end.
        /// </summary>
        public override async void OnNavigatedTo(NavigationParameters parameters)
        {

            var siteLinks =
                await _apiService.GetSettings(
                    "novidadesurlhomem,novidadesurlmulher,novidadesurlkids,comprasurl", "WEBSITELINK");

            // Values are taken by position, in the same order as the keys in the request string
            // above. Changing that key list means changing these indexes.
            LinkHomem = siteLinks.Obj[0];
            LinkMulher = siteLinks.Obj[1];
            LinkKids = siteLinks.Obj[2];
            LinkCompras = siteLinks.Obj[3];

            await _apiService.GetUserPoints();

            // If the list is null, one load happens here. An empty result then triggers a second
            // load through the count check. After either load _lastUpdatedAt is fresh, so the age
            // check does not fire in the same call.
            if (NewsOC == null)
            {
                await LoadNews();
            }

            if (NewsOC.Count() == 0)
            {
                await LoadNews();
            }

            if ((DateTime.Now - _lastUpdatedAt).TotalMinutes > 5)
            {
                await LoadNews();
            }

            IsBusy = false;

        }

        /// <summary>
        /// Lets the parameterless RefreshCommand start LoadNews.
        /// </summary>
        public async void RefreshNews()
        {
            await LoadNews();
        }

        /// <summary>
        /// Sets IsBusy before the fetch and clears it afterwards. Awaiting Task.Delay(1) makes the
        /// method yield once before the fetch begins.
        /// </summary>
        public async Task LoadNews()
        {
            IsBusy = true;
            //Chama para atualizar biding imagem

            await Task.Delay(1);
            // ConfigureAwait(true) resumes on the captured context, so the NewsOC change notice is
            // raised there. The whole collection is replaced rather than edited, and the setter
            // raises the change.
            NewsOC = await _apiService.GetNews().ConfigureAwait(true);


            _lastUpdatedAt = DateTime.Now;
            IsBusy = false;
        }

        /// <summary>
        /// Example: ranks "50", "10" and "100" sort to 10, 50, 100. A balance of 9 sets HasPoints,
        /// sets HasPointsAboveMinimalDiscount to false, sets PointsNeededForMinimalDiscount to 1
        /// and sets PointsLessThan2 to true. A balance of 12 sets HasPointsAboveMinimalDiscount to
        /// true and leaves the needed-points values unchanged.
        /// </summary>
        public async void GetNewPoints(double points)
        {
            Balance = points;
            ObservableCollection<PointRanksHelper_DTO> pointRanges = await _apiService.GetPointsRankRanges();
            // Points arrive as strings, so they are parsed for the sort. double.Parse without a
            // format provider uses the current culture.
            pointsRange = pointRanges.OrderBy(o => double.Parse(o.Points)).ToArray();

            if (Balance > 0)
            {
                HasPoints = true;
                if (Balance >= double.Parse(pointsRange.FirstOrDefault().Points))
                {
                    HasPointsAboveMinimalDiscount = true;
                }
                else
                {
                    HasPointsAboveMinimalDiscount = false;
                    PointsNeededForMinimalDiscount = double.Parse(pointsRange.FirstOrDefault().Points) - Balance;
                    PointsLessThan2 = PointsNeededForMinimalDiscount < 2;
                }

            }
            else
            {
                // With a zero or negative balance, only HasPoints changes and
                // HasPointsAboveMinimalDiscount keeps its old value. HasPointsBelowMinimalDiscount
                // still reads false, because it also needs _hasPoints.
                HasPoints = false;
            }

        }
    }
}
