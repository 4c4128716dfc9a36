/*
 * Backs the new-products screen. It loads the day's products from the API into DayProductOC on
 * arrival and on refresh, and opens a tapped product's link with the device launcher.
 * OnNavigatedTo loads only when the list is missing, empty or more than five minutes old. That age
 * is measured from _lastUpdatedAt, which LoadDayProducts stamps after each fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace TelbeLor.ViewModels
{
    public class NewProductsPageViewModel : ViewModelBase
    {
        private ObservableCollection<ItemListHelper> _dayProductOC;

        private IApiService _apiService;
        private readonly IPageDialogService _dialogService;
        private DateTime _lastUpdatedAt;

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public ObservableCollection<ItemListHelper> DayProductOC
        {
            get { return _dayProductOC; }
            set { SetProperty(ref _dayProductOC, value); }
        }

        public DelegateCommand<ItemListHelper> NavigateCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }
        public DelegateCommand RegisterUserPasswordCommand { get; set; }

        public NewProductsPageViewModel(INavigationService navigationService, IApiService apiService,
            IPageDialogService dialogService) :
            base(navigationService)
        {
            Title = "Novidades";
            NavigateCommand = new DelegateCommand<ItemListHelper>(Navigate);
            RefreshCommand = new DelegateCommand(RefreshDayProducts);
            _apiService = apiService;
            _dialogService = dialogService;
        }

        private async void Navigate(ItemListHelper item)
        {
            var url = item.UrlLink;
            // The item's UrlLink is used as it is, with no default address. When the launcher
            // reports it cannot open it, an alert is shown instead.
            if (await Launcher.CanOpenAsync(url))
            {
                await Launcher.OpenAsync(url);

            }
            else
            {
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a promoção", "Ok");
            }
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            // The else-if chain allows at most one load per arrival. This differs from the news
            // screens, which test each condition separately.
            if (DayProductOC == null)
            {
                await LoadDayProducts();
            }

            else if (DayProductOC.Count == 0)
            {
                await LoadDayProducts();
            }

            else if ((DateTime.Now - _lastUpdatedAt).TotalMinutes > 5)
            {
                await LoadDayProducts();
            }

        }

        public async void RefreshDayProducts()
        {
            await LoadDayProducts();
        }

        /// <summary>
        /// Replaces DayProductOC as a whole rather than editing it, so the setter raises the
        /// change. IsBusy stays true only for the length of the fetch.
        /// </summary>
        public async Task LoadDayProducts()
        {
            IsBusy = true;
            //Chama para atualizar biding imagem

            await Task.Delay(1);
            DayProductOC = await _apiService.GetDayProducts().ConfigureAwait(true);


            _lastUpdatedAt = DateTime.Now;
            IsBusy = false;
        }

    }
}
