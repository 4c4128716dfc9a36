using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelbeLor.Infraestructure
{
    /// <summary>
    /// Pushes a page onto the navigation stack the app shows now.
    /// </summary>
    public static class NavigationService
    {
        public static Task NavigateAsync(Page page)
        {
            var current = Application.Current.MainPage;
            if (current is MasterDetailPage masterDetail)
                current = masterDetail.Detail;
            return current.Navigation.PushAsync(page);
        }
    }
}
