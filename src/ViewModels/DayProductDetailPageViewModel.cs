/*
 * Shows one day product passed as the "DayProduct" navigation parameter. Its title becomes the
 * page title, its description feeds a web view as HTML, and a command opens its link in the
 * browser.
 */
using TelbeLor.Models;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
    /// <summary>
    /// A day product given as the navigation parameter "DayProduct", with its description and a
    /// link to open it in the browser.
    /// </summary>
    public class DayProductDetailPageViewModel : ViewModelBase
    {
        private ItemListHelper _dayProduct;
        private HtmlWebViewSource _htmlViewSource;

        public ItemListHelper DayProduct
        {
            get => _dayProduct;
            set => SetProperty(ref _dayProduct, value);
        }

        public HtmlWebViewSource HtmlViewSource
        {
            get => _htmlViewSource;
            set => SetProperty(ref _htmlViewSource, value);
        }

        public DelegateCommand OpenInBrowserCommand { get; }

        public DayProductDetailPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Produto do Dia";
            OpenInBrowserCommand = new DelegateCommand(OpenInBrowser);
        }

        public override void OnNavigatingTo(NavigationParameters parameters)
        {
            // A value of any other type leaves the previous product, title and HTML in place.
            if (parameters["DayProduct"] is ItemListHelper dayProduct)
            {
                DayProduct = dayProduct;
                Title = dayProduct.Title;
                // The description is rendered as HTML markup, not as plain text.
                HtmlViewSource = new HtmlWebViewSource { Html = dayProduct.Description };
            }
        }

        private async void OpenInBrowser()
        {
            // Does nothing when there is no product or its link is empty.
            if (!string.IsNullOrEmpty(DayProduct?.UrlLink))
                await Browser.OpenAsync(DayProduct.UrlLink);
        }
    }
}
