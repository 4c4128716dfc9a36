using TelbeLor.Views;
using Xamarin.Forms;

namespace TelbeLor.Infraestructure.AppPOS
{
    /// <summary>
    /// The app's main page (the menu) around a page of the route part.
    /// </summary>
    public class MasterApp
    {
        private readonly Page _page;

        public MasterApp(Page page)
        {
            _page = page;
        }

        public Page CreateMainPage()
        {
            return new MainMasterDetailPage { Detail = new NavigationPage(_page) };
        }
    }
}
