using Prism.Navigation;
using Prism.Unity;
using Xamarin.Forms;

namespace TelbeLor.Helpers.UI
{
    /// <summary>
    /// A page that navigates from its code-behind with the page's own Prism navigation service.
    /// </summary>
    public class _ContentPageBaseView : ContentPage
    {
        private INavigationService _navigationService;

        protected INavigationService NavigationService
        {
            get
            {
                if (_navigationService == null)
                {
                    _navigationService = ((PrismApplication)Application.Current).Container.Resolve<INavigationService>();
                    ((IPageAware)_navigationService).Page = this;
                }
                return _navigationService;
            }
        }
    }
}
