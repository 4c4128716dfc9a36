/*
 * Shows one store's details. It takes the store DTO passed under "Store" during navigation, trims
 * its text fields and builds a hybrid map with a pin at the store's coordinates. It also offers a
 * command that dials the store's contact number. Coordinates arrive as strings and are rewritten
 * to the current culture's decimal separator before double.Parse reads them.
 */
using TelbeLor.Helpers.DTO;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using TelbeLor.Helpers;

namespace TelbeLor.ViewModels
{
	/// <summary>
	/// Implements INavigationAware directly; only OnNavigatingTo does any work, so the data is in
	/// place before the page appears.
	/// </summary>
	public class ShopLocationDetailPageViewModel: BindableBase, INavigationAware
    {
        private string _title;
        private MobileStore_DTO _store;
        private HtmlWebViewSource _htmlViewSource;
        private Xamarin.Forms.Maps.Map _mapShop;
        private IPageDialogService _dialogService;

        public DelegateCommand ContactCommand { get; set; }
        public string _decimalSeparator;

        public string DecimalSeparator
        {
            get { return _decimalSeparator; }
            set { SetProperty(ref _decimalSeparator, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public MobileStore_DTO Store
        {
            get { return _store; }
            set { SetProperty(ref _store, value); }
        }
        public HtmlWebViewSource HtmlViewSource
        {
            get { return _htmlViewSource; }
            set { SetProperty(ref _htmlViewSource, value); }
        }

        public Xamarin.Forms.Maps.Map MapShop
        {
            get { return _mapShop; }
            set { SetProperty(ref _mapShop, value); }
        }
        public ShopLocationDetailPageViewModel(IPageDialogService dialogService)
        {
            ContactCommand = new DelegateCommand(OpenContact);
            _dialogService = dialogService;
        }
        /// <summary>
        /// Builds a tel: URI from Store.Contact. If the device reports it cannot open the URI, an
        /// alert is shown instead.
        /// </summary>
        private async void OpenContact()
        {
            var uri = new Uri(string.Format("tel:{0}", Store.Contact));
            if (await Launcher.CanOpenAsync(uri))
            {
                await Launcher.OpenAsync(uri);
            }
            else
            {
               await _dialogService.DisplayAlertAsync(Constants.AppName, "Não é possível abrir o telemóvel", "Ok");
            }
        }
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }
        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }
        /// <summary>
        /// Runs before the page is shown; with no "Store" parameter no property is set.
        /// </summary>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            if (parameters.ContainsKey("Store"))
            {
                Store = (MobileStore_DTO)parameters["Store"];
                // Null fields stay null.
                Store.Address1 = Store.Address1?.Trim();
                Store.Address2 = Store.Address2?.Trim();
                Store.Locality = Store.Locality?.Trim();
                Store.Name = Store.Name?.Trim();
                Title = Store.Name;
                // An empty HTML source.
                HtmlViewSource = new HtmlWebViewSource()
                {
                    Html = ""
                };

                MapShop = new Xamarin.Forms.Maps.Map
                {
                    IsShowingUser = false,
                    IsVisible = true,
                    MapType = MapType.Hybrid
                };

                // Example: in a culture using "," the string "38.72" becomes "38,72", which
                // double.Parse reads as 38.72 in that culture. In a "." culture, "38,72" becomes
                // "38.72".
                var decsep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                DecimalSeparator = decsep;
                if (decsep != ".")
                {
                    Store.Latitude = Store.Latitude.Replace(".", decsep);
                    Store.Longitude = Store.Longitude.Replace(".", decsep);
                }
                else
                {
                    Store.Latitude = Store.Latitude.Replace(",", decsep);
                    Store.Longitude = Store.Longitude.Replace(",", decsep);
                }
                // double.Parse uses the current culture, which is why the separator was normalised
                // first.
                var position = new Position(double.Parse(Store.Latitude), double.Parse(Store.Longitude));

                MapShop.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Label = Store.Name,
                    Position = position  // Latitude, Longitude
                });

                // The 150 m radius gives a street-level view around the pin.
                MapShop.MoveToRegion(MapSpan.FromCenterAndRadius(position, Xamarin.Forms.Maps.Distance.FromMeters(150)));
            }
        }

    }
}
