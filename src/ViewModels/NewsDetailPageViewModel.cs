/*
 * Shows one news item passed in through navigation. The item arrives under the "News" key and
 * supplies both the page title and the HTML body for the web view. The class implements Prism's
 * navigation interfaces directly rather than deriving from ViewModelBase.
 */
using TelbeLor.Models;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
    public class NewsDetailPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private ItemListHelper _news;

        public ItemListHelper News
        {
            get { return _news; }
            set { SetProperty(ref _news, value); }
        }

        private HtmlWebViewSource _htmlViewSource;

        public HtmlWebViewSource HtmlViewSource
        {
            get { return _htmlViewSource; }
            set { SetProperty(ref _htmlViewSource, value); }
        }



        public NewsDetailPageViewModel()
        {
            Title = "Noticias";
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Runs before the page appears, so the title and HTML are in place for the first display.
        /// Without the key, the title stays at its constructor default and HtmlViewSource stays
        /// null.
        /// </summary>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            if (parameters.ContainsKey("News"))
            {
                News = (ItemListHelper)parameters["News"];
                Title = News.Title;
                HtmlViewSource =new  HtmlWebViewSource() { Html = News.Description };
            }
        }

    }
}
