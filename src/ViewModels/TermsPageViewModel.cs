/*
 * Shows terms as HTML together with their date, both read from Settings, and offers a command that
 * goes back to the previous page. The constructor first reads the first stored account from secure
 * storage synchronously, then fills Terms and DateTerms, so both hold values before the page binds
 * to them. Each property setter goes through SetProperty, which raises change notifications for
 * bound views.
 */
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Linq;
using Xamarin.Auth;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
    public class TermsPageViewModel : ViewModelBase
    {
        private Account _account;
        private HtmlWebViewSource _terms;
        private string _dateTerms;
        private bool _acceptTerms;
        private bool _isBusy;
        private IPageDialogService _pageDialogService;
        private INavigationService _navigationService;
        private string _termsString;

        public string DateTerms
        {
            get => _dateTerms;       
            set => SetProperty(ref _dateTerms, value);
        }
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public HtmlWebViewSource Terms
        {
            get => _terms;
            set => SetProperty(ref _terms, value);
        }

        public string TermsString
        {
            get => _termsString;
            set => SetProperty(ref _termsString, value);
        }
        public bool AcceptTerms
        {
            get => _acceptTerms;
            set => SetProperty(ref _acceptTerms, value);
        }

        public DelegateCommand ContinueCommand { get; set; }

        public TermsPageViewModel(INavigationService navigationService, IApiService apiService, IPageDialogService pageDialogService)
            : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;

            ContinueCommand = new DelegateCommand(Continue);

            // Blocks the constructor until the stored account has been read, so _account is set
            // before any binding or command runs. The read runs on the thread pool, as its
            // continuations would wait for the blocked UI thread.
            System.Threading.Tasks.Task.Run(() => LoadDataFromSecureStorage()).Wait();
            LoadTerms();
        }

        private async System.Threading.Tasks.Task LoadDataFromSecureStorage()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.AppName);
            // FirstOrDefault leaves _account null when no account is stored for the service,
            // rather than throwing.
            _account = accounts.FirstOrDefault();
        }

        public async void LoadTerms()
        {
            IsBusy = true;

            // Settings.Terms is wrapped as inline HTML, so the WebView renders the markup directly
            // instead of loading a URL.
            Terms = new HtmlWebViewSource { Html = Settings.Terms};
            DateTerms = Settings.TermsDate;
            IsBusy = false;
        }
        /// <summary>
        /// Bound through ContinueCommand, it pops the current page from the navigation stack and
        /// returns the user to the page that opened it.
        /// </summary>
        private async void Continue()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
