/*
 * Finishes a password reset. The e-mail and code verified on the previous page arrive as
 * navigation parameters, and the change command sends them with both password fields. The two
 * validity flags are set only through their public setters; this class never checks the passwords
 * itself. CanChangePassword combines both flags with an in-progress flag. ChangePasswordOperation
 * carries the loading state, colour and message of the request. On success, navigation restarts at
 * the login page.
 */
using TelbeLor.Helpers.DTO;
using TelbeLor.Helpers.UI;
using TelbeLor.Interfaces;
using Prism.Commands;
using Prism.Navigation;

namespace TelbeLor.ViewModels
{
    /// <summary>
    /// Last step of a password recovery: the new password, sent with the e-mail and the verified
    /// code; then the user signs in again.
    /// </summary>
    public class ForgotPasswordConfirmationViewModel : ViewModelBase
    {
        private readonly IApiService _apiService;
        private string _email;
        private string _code;
        private string _password;
        private string _confirmPassword;
        private bool _isPasswordValid;
        private bool _isConfirmPasswordValid;
        private bool _isChanging;

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        public bool IsPasswordValid
        {
            get => _isPasswordValid;
            set
            {
                SetProperty(ref _isPasswordValid, value);
                RaisePropertyChanged(nameof(IsPasswordNotValid));
                // CanChangePassword is computed, so every input it reads must raise its change
                // here.
                RaisePropertyChanged(nameof(CanChangePassword));
            }
        }

        public bool IsConfirmPasswordValid
        {
            get => _isConfirmPasswordValid;
            set
            {
                SetProperty(ref _isConfirmPasswordValid, value);
                RaisePropertyChanged(nameof(IsConfirmPasswordNotValid));
                RaisePropertyChanged(nameof(CanChangePassword));
            }
        }

        public bool IsPasswordNotValid => !IsPasswordValid;

        public bool IsConfirmPasswordNotValid => !IsConfirmPasswordValid;

        /// <summary>
        /// Also false while _isChanging is set, between sending the request and getting its answer.
        /// </summary>
        public bool CanChangePassword => IsPasswordValid && IsConfirmPasswordValid && !_isChanging;

        public ResultOperation ChangePasswordOperation { get; } = new ResultOperation { Color = "Black", Text = "" };

        public DelegateCommand ChangePasswordCommand { get; }

        public ForgotPasswordConfirmationViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            _apiService = apiService;
            Title = "Redefinir Nova Palavra-Passe";
            ChangePasswordCommand = new DelegateCommand(ChangePassword);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            // Read on arrival. A value that is not a string leaves the field null, and the request
            // is still sent with it.
            _email = parameters["email"] as string;
            _code = parameters["code"] as string;
        }

        private async void ChangePassword()
        {
            _isChanging = true;
            // Raised by hand because _isChanging is a plain field, not a notifying property.
            RaisePropertyChanged(nameof(CanChangePassword));
            ChangePasswordOperation.IsVisible = false;
            ChangePasswordOperation.IsLoading = true;
            var result = await _apiService.ResetPasswordChangePassword(new ResetPassword_DTO
            {
                Email = _email,
                Code = _code,
                NewPassword = Password,
                NewPasswordConfirmed = ConfirmPassword
            });
            ChangePasswordOperation.IsLoading = false;
            ChangePasswordOperation.IsVisible = true;
            // Cleared before the result is checked, so after a failure the change can be tried
            // again.
            _isChanging = false;
            RaisePropertyChanged(nameof(CanChangePassword));
            if (result.Success)
            {
                ChangePasswordOperation.Color = "Green";
                ChangePasswordOperation.Text = "Palavra-passe alterada com sucesso";
                // The path starts with a slash, so Prism replaces the whole navigation stack with
                // a NavigationPage holding LoginPage, and back cannot return to the reset pages.
                await NavigationService.NavigateAsync("/NavigationPage/LoginPage");
            }
            else
            {
                ChangePasswordOperation.Color = "Red";
                // The API's own message is shown as given.
                ChangePasswordOperation.Text = result.Message;
            }
        }
    }
}
