/*
 * Serves as the view model for the root navigation page, passing the navigation service and
 * navigation callbacks to ViewModelBase without adding any state or behaviour.
 */
using Prism.Navigation;

namespace TelbeLor.ViewModels
{
    public class MainNavigationPageViewModel : ViewModelBase
    {
        public MainNavigationPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
    }
}
