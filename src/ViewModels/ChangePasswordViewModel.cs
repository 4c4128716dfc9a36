/*
 * Backs the change-password screen: the view binds the three password fields and validity flags,
 * and ChangePasswordCommand sends the passwords to IApiService, reporting progress and outcome
 * through ChangePasswordOperation. OnNavigatedTo must run before the command, because it creates
 * the request object that ChangePassword fills in, taking the email from the navigation
 * parameters. The validity flags and CanChangeInPasswords combine into CanChangePassword, and
 * their setters raise its change notification so bound controls re-read it. On success the stored
 * token, card value and saved accounts are cleared and navigation resets to the login page.
 */
using TelbeLor.Helpers.DTO;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using TelbeLor.Helpers.UI;
using TelbeLor.Interfaces;
using TelbeLor.Helpers;

namespace TelbeLor.ViewModels
{
    public class ChangePasswordViewModel : ViewModelBase
    {
        private IApiService _apiService;
        public DelegateCommand ChangePasswordCommand { get; set; }
        private string _currentPassword;
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                SetProperty(ref _currentPassword, value);
            }
        }
        private string _newPassword;
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetProperty(ref _newPassword, value);
            }
        }
        private string _newPasswordConfirm;
        public string NewPasswordConfirm
        {
            get { return _newPasswordConfirm; }
            set
            {
                SetProperty(ref _newPasswordConfirm, value);
            }
        }
        private bool _canChangeInPasswords;
        public bool CanChangeInPasswords
        {
            get { return _canChangeInPasswords; }
            set
            {
                SetProperty(ref _canChangeInPasswords, value);
                // Raising CanChangePassword makes bindings call its getter, which recomputes the
                // flag using this value.
                RaisePropertyChanged("CanChangePassword");
            }
        }
        private bool _isNewPasswordNotValid;
        private bool _isNewPasswordConfirmNotValid;
        private bool _isCurrentPasswordValid;
        public bool IsCurrentPasswordValid
        {
            get { return _isCurrentPasswordValid; }
            set
            {
                SetProperty(ref _isCurrentPasswordValid, value);
                RaisePropertyChanged("CanChangePassword");
            }
        }
        private bool _isNewPasswordValid;
        public bool IsNewPasswordValid
        {
            get { return _isNewPasswordValid; }
            set
            {
                SetProperty(ref _isNewPasswordValid, value);
                RaisePropertyChanged("CanChangePassword");
                // IsNewPasswordNotValid is derived from this flag and has no setter of its own, so
                // its change is raised here.
                RaisePropertyChanged("IsNewPasswordNotValid");
            }
        }
        private bool _isNewPasswordConfirmValid;
        public bool IsNewPasswordConfirmValid
        {
            get { return _isNewPasswordConfirmValid; }
            set
            {
                SetProperty(ref _isNewPasswordConfirmValid, value);
                RaisePropertyChanged("CanChangePassword");
                RaisePropertyChanged("IsNewPasswordConfirmNotValid");
            }
        }
        /// <summary>
        /// Inverse of IsNewPasswordValid with no backing field; only the IsNewPasswordValid setter
        /// notifies bindings that it changed.
        /// </summary>
        public bool IsNewPasswordNotValid
        {
            get
            {
                return !IsNewPasswordValid;
            }
        }

        public bool IsNewPasswordConfirmNotValid
        {
            get
            {
                return !IsNewPasswordConfirmValid;
            }
        }


        private bool _canChangePassword;
        public bool CanChangePassword
        {
            get
            {
                // Reading this getter recomputes the flag from the three validity flags and from
                // CanChangeInPasswords, which is false while a request is in flight, so any value
                // assigned directly is replaced on the next read.
                CanChangePassword = IsCurrentPasswordValid && IsNewPasswordValid && IsNewPasswordConfirmValid && CanChangeInPasswords;
                return _canChangePassword;
            }
            set { SetProperty(ref _canChangePassword, value); }
        }
        /// <summary>
        /// Status shown to the user as loading state, visibility, a colour name and message text;
        /// the command changes its properties in place rather than assigning a new object.
        /// </summary>
        private ResultOperation _changePasswordOperation;
        public ResultOperation ChangePasswordOperation
        {
            get { return _changePasswordOperation; }
            set
            {
                SetProperty(ref _changePasswordOperation, value);
            }
        }
        /// <summary>
        /// Request payload, null until OnNavigatedTo runs and reused on each command run, which
        /// overwrites its three password fields.
        /// </summary>
        private ChangePassword_DTO _changePasswordData;


        public ChangePasswordViewModel(INavigationService navigationService,
            IApiService apiService) : base(navigationService)
        {
            _apiService = apiService;
            // The command has no can-execute predicate, so enabling the button depends on bindings
            // to CanChangePassword.
            ChangePasswordCommand = new DelegateCommand(ChangePassword);

            ChangePasswordOperation = new ResultOperation
            {
                IsLoading = false,
                IsVisible = false,
                Color = "Black",
                Text = ""
            };

            // Starts true so CanChangePassword can become true once all three validity flags are
            // set.
            CanChangeInPasswords = true;
        }

        private async void ChangePassword()
        {
            try
            {
                _changePasswordData.CurrentPassword = CurrentPassword;
                _changePasswordData.NewPassword = NewPassword;
                _changePasswordData.NewPasswordConfirmed = NewPasswordConfirm;

                // Disables the button and inputs before awaiting the call, so no second request or
                // edit can start while one is in flight.
                CanChangePassword = false;
                CanChangeInPasswords = false;
                ChangePasswordOperation.IsVisible = false;
                ChangePasswordOperation.IsLoading = true;

                var responseChangePassword = await _apiService.ChangePassword(_changePasswordData);

                // Controls are re-enabled before Success is checked, so a rejected change leaves
                // the form usable for another attempt.
                ChangePasswordOperation.IsLoading = false;
                ChangePasswordOperation.IsVisible = true;
                CanChangePassword = true;
                CanChangeInPasswords = true;

                if (responseChangePassword.Success)
                {
                    ChangePasswordOperation.Color = "Green";
                    ChangePasswordOperation.Text = "Palavra-passe alterada com sucesso";
                    // Brief pause so the success message can be seen before the page is replaced.
                    await Task.Delay(500);
                    // Clears the stored session values so the login page starts signed out.
                    Settings.TokenValue = string.Empty;
                    Settings.Ccard = string.Empty;
                    SecureStorageAccountStore.RemoveAccounts();
                    // The leading slash makes this an absolute navigation that replaces the whole
                    // stack, so the user cannot go back to this page.
                    await NavigationService.NavigateAsync("/NavigationPage/LoginPage");
                }
                else
                {
                    ChangePasswordOperation.Color = "Red";
                    ChangePasswordOperation.Text = responseChangePassword.Message;
                }
            }
            catch (System.Exception)
            {
                // Any exception, including one thrown by the API call, restores the same UI state
                // as a completed request and shows a connection error.
                ChangePasswordOperation.IsLoading = false;
                ChangePasswordOperation.IsVisible = true;
                CanChangePassword = true;
                CanChangeInPasswords = true;
                ChangePasswordOperation.Color = "Red";
                ChangePasswordOperation.Text = "Não foi possível conectar ao servidor, por favor tente mais tarde.";
            }
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                // If reading the "email" parameter throws, the catch below still supplies a DTO,
                // with no email, for the command to fill.
                _changePasswordData = new ChangePassword_DTO() { Email = parameters["email"]?.ToString() };
            }
            catch
            {
                _changePasswordData = new ChangePassword_DTO();
            }
        }
    }
}
