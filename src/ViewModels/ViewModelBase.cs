/*
 * Base class for view models. It keeps the injected navigation service for derived classes and
 * exposes a bindable Title. It implements Prism's navigation and destruction hooks as empty
 * virtual methods that subclasses override when needed.
 */
using Prism.Navigation;
using Prism.Mvvm;

namespace TelbeLor.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        private string _title;
        protected INavigationService NavigationService { get; private set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Prism calls this when the page is removed. Override it to release resources held by the
        /// view model.
        /// </summary>
        public virtual void Destroy()
        {
        }
    }
}
