/*
 * Runs the first two steps of a password reset on one page. SetRequest sends the trimmed e-mail;
 * on success it locks the e-mail form and shows the code form, which is hidden until then.
 * CheckResetPasswordCode sends the e-mail and code together, and a verified pair goes on to
 * ForgotPasswordConfirmation as "email" and "code". Each step has its own InputForm and
 * ResultOperation, and their buttons follow the IsEmailValid and IsCodeValid flags set through the
 * public setters.
 */
using TelbeLor.Helpers.DTO;
using TelbeLor.Helpers.UI;
using TelbeLor.Interfaces;
using Prism.Commands;
using Prism.Navigation;

namespace TelbeLor.ViewModels
{
    /// <summary>
    /// First steps of a password recovery: the e-mail gets a code, and a verified code opens the
    /// page where the new password is chosen.
    /// </summary>
    public class ForgotPasswordRequestViewModel : ViewModelBase
    {
        private readonly IApiService _apiService;
        private bool _isEmailValid;
        private bool _isCodeValid;

        public InputForm EmailForm { get; } = new InputForm { IsVisible = true, IsEnabled = true };

        public InputForm CodeForm { get; } = new InputForm { IsVisible = false, IsEnabled = true };

        public ResultOperation ResultEmail { get; } = new ResultOperation { Color = "Black", Text = "" };

        public ResultOperation ResultCode { get; } = new ResultOperation { Color = "Black", Text = "" };

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                SetProperty(ref _isEmailValid, value);
                // The button follows validity, but the commands also disable it while their
                // request runs.
                EmailForm.IsButtonEnabled = value;
            }
        }

        public bool IsCodeValid
        {
            get => _isCodeValid;
            set
            {
                SetProperty(ref _isCodeValid, value);
                CodeForm.IsButtonEnabled = value;
            }
        }

        public DelegateCommand SetRequestCommand { get; }

        public DelegateCommand CheckResetPasswordCodeCommand { get; }

        public ForgotPasswordRequestViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            _apiService = apiService;
            Title = "Recuperação da Palavra-Passe";
            SetRequestCommand = new DelegateCommand(SetRequest);
            CheckResetPasswordCodeCommand = new DelegateCommand(CheckResetPasswordCode);
        }

        private async void SetRequest()
        {
            // Disabled first, so the request is not sent a second time while it is awaited.
            EmailForm.IsButtonEnabled = false;
            ResultEmail.IsVisible = false;
            ResultEmail.IsLoading = true;
            // Spaces around the e-mail are removed before sending, and the same trimmed e-mail is
            // sent again with the code.
            var result = await _apiService.GenerateResetPasswordToken(EmailForm.TextValue.Trim());
            ResultEmail.IsLoading = false;
            ResultEmail.IsVisible = true;
            // The API's message is shown on both success and failure.
            ResultEmail.Text = result.Message;
            if (result.Success)
            {
                ResultEmail.Color = "Green";
                EmailForm.IsEnabled = false;
                CodeForm.IsVisible = true;
            }
            else
            {
                ResultEmail.Color = "Red";
                // On failure the button goes back to whatever the current validity allows.
                EmailForm.IsButtonEnabled = IsEmailValid;
            }
        }

        private async void CheckResetPasswordCode()
        {
            CodeForm.IsButtonEnabled = false;
            ResultCode.IsVisible = false;
            ResultCode.IsLoading = true;
            var resetPassword = new ResetPassword_DTO { Email = EmailForm.TextValue.Trim(), Code = CodeForm.TextValue.Trim() };
            var result = await _apiService.ResetPasswordVerifyCode(resetPassword);
            ResultCode.IsLoading = false;
            // Re-enabled from the validity flag whatever the outcome, so a wrong code can be
            // retried while the e-mail form stays locked.
            CodeForm.IsButtonEnabled = IsCodeValid;
            if (result.Success)
            {
                var parameters = new NavigationParameters();
                parameters.Add("email", resetPassword.Email);
                parameters.Add("code", resetPassword.Code);
                // The path is relative, so the confirmation page is pushed on top of this one.
                await NavigationService.NavigateAsync("ForgotPasswordConfirmation", parameters);
            }
            else
            {
                ResultCode.IsVisible = true;
                ResultCode.Color = "Red";
                ResultCode.Text = result.Message;
            }
        }
    }
}
