/*
 * Backs the news list screen. It loads news from the API into NewsOC on arrival and on refresh,
 * and opens a tapped item's link with the device launcher, falling back to a default shop address
 * when the item has none. Reloads happen when the list is missing, empty or more than five minutes
 * past _lastUpdatedAt, which LoadNews sets after each fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace TelbeLor.ViewModels
{
    public class NewsPageViewModel : ViewModelBase
    {
        private ObservableCollection<ItemListHelper> _newsOC;

        private IApiService _apiService;
        private DateTime _lastUpdatedAt;
        private readonly IPageDialogService _dialogService;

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
        public DelegateCommand RefreshCommand { get; set; }

        public NewsPageViewModel(INavigationService navigationService, IApiService apiService,
            IPageDialogService dialogService) :
            base(navigationService)
        {
            Title = "Notícias";
            NavigateCommand = new DelegateCommand<ItemListHelper>(Navigate);
            RefreshCommand = new DelegateCommand(RefreshNews);
            _apiService = apiService;
            _dialogService = dialogService;
        }

        private async void Navigate(ItemListHelper item)
        {
            string url = item.UrlLink ??  "https://shop.example/";
            if(await Launcher.CanOpenAsync(url))
            {
                await Launcher.OpenAsync(url);
                
            }
            else
            {
                await _dialogService.DisplayAlertAsync("TelbeVia", "Não é possível abrir a pagina desta noticia", "Ok");
            }
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            // The three checks run one after another. A null list is loaded, an empty result is
            // loaded again, and the age check then sees a fresh timestamp and skips.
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

        }

        public async void RefreshNews()
        {
            await LoadNews();
        }

        /// <summary>
        /// Replaces NewsOC as a whole so its setter raises the change. IsBusy stays true only while
        /// the fetch runs, and _lastUpdatedAt is stamped only after the fetch returns.
        /// </summary>
        public async Task LoadNews()
        {
            
            IsBusy = true;

            //Chama para atualizar biding imagem

            await Task.Delay(1);
            NewsOC = await _apiService.GetNews().ConfigureAwait(true);
            _lastUpdatedAt = DateTime.Now;
            IsBusy = false;
        }

    }
}
