/*
 * Runs the login screen. It handles username and password sign-in through the API service, and
 * social sign-in with Apple, Facebook or Google that either logs in a registered user or offers to
 * open registration. For Facebook and Google, GetSocialSettings fetches OAuth parameters from the
 * server, a Xamarin.Auth presenter shows the authenticator, and OnAuthCompleted passes the
 * resulting Account to LoginCallback. The Apple path builds an Account itself and calls
 * LoginCallback directly. LoginCallback saves the account, gets the email, asks the server whether
 * that email is registered and, if so, logs in through ValidateSocialToken.
 */
using Acr.UserDialogs;
using TelbeLor.DTO;
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using TelbeLor.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Last account handed to LoginCallback. It is saved to secure storage there, and its
        /// "access_token" property is the token that ValidateSocialToken sends.
        /// </summary>
        Account _account;
        /// <summary>
        /// Overwritten by each call to GetGoogleAccountDetails or GetFacebookAccountDetails with
        /// the first value of the settings response.
        /// </summary>
        string _userInfoUrl;
        string _password;
        string _username;
        IApiService _apiService;
        string _msgHelper;
        INavigationService _navigationService;
        bool _hasCustomerCard;
        IPageDialogService _pageDialogService;
        private bool isValidPassword;
        private bool isValid;
        private bool isLoading;
        private IAppleSignInService _appleSignInService;
        private bool _isFree;
        /// <summary>
        /// Set in LoginOrRegisterFromSocial before authentication starts. LoginCallback,
        /// OnAuthCompleted and ValidateSocialToken read it later, so it must still hold the
        /// platform of the login in progress when those run.
        /// </summary>
        private SocialLoginType _socialLoginType { get; set; }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                // IsNotLoading is computed from IsLoading, so its change is raised by hand here
                // for bindings to refresh.
                SetProperty(ref isLoading, value);
                RaisePropertyChanged(nameof(IsNotLoading));
            }

        }

        public bool IsNotLoading => !IsLoading;

        public bool IsValidPassword
        {
            get => isValidPassword;
            set => SetProperty(ref isValidPassword, value);
        }
        public bool IsValid
        {
            get => isValid;
            set => SetProperty(ref isValid, value);
        }

        /// <summary>
        /// CanExecute predicate of LoginCommand, and both flags must be true. The ObservesProperty
        /// calls in the constructor make the command re-check it whenever either flag changes.
        /// </summary>
        public bool IsFormValid()
        {
            return IsValid && IsValidPassword;
        }
        public bool IsFree
        {
            get => _isFree;
            set => SetProperty(ref _isFree, value);
        }

        public string Password
        {
            get => _password; set => SetProperty(ref _password, value);
        }
        public string Username
        {
            get => _username; set => SetProperty(ref _username, value);
        }
        public string MsgHelper
        {
            get => _msgHelper; set => SetProperty(ref _msgHelper, value);
        }
        public bool HasCustomerCard
        {
            get => _hasCustomerCard; set => SetProperty(ref _hasCustomerCard, value);
        }

        //Commands
        public DelegateCommand ForgotPasswordCommand { get; set; }
        public DelegateCommand<string> NavigateCommand { get; set; }
        public DelegateCommand LoginCommand { get; set; }
        public DelegateCommand<string> LoginOrRegisterSocialCommand { get; set; }
        public DelegateCommand RegisterUserPasswordCommand { get; set; }
        public DelegateCommand RegisterWFacebookCommand { get; set; }

        public LoginPageViewModel(INavigationService navigationService, IApiService apiService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            Title = "LOGIN";
            _apiService = apiService;
            NavigateCommand = new DelegateCommand<string>(Navigate);
            // Each ObservesProperty raises CanExecuteChanged when the named property changes, so
            // controls bound to LoginCommand enable or disable as validation flags flip.
            LoginCommand = new DelegateCommand(Login, IsFormValid).ObservesProperty(() => IsValidPassword).ObservesProperty(() => IsValid);
            LoginOrRegisterSocialCommand = new DelegateCommand<string>(LoginOrRegisterFromSocial);
            RegisterUserPasswordCommand = new DelegateCommand(RegisterUP);
            // Read once at construction from Settings and not refreshed anywhere else in this
            // class.
            HasCustomerCard = !string.IsNullOrEmpty(Settings.Ccard);
            ForgotPasswordCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("ForgotPasswordRequest");
            });
            MsgHelper = "";
        }

        #region Login Social Task
        /// <summary>
        /// Requests the OAuth settings for "fb" or "google" as one comma-separated key list and
        /// wraps the outcome. Success is true only when the server call succeeded and returned at
        /// least one value. LoginOrRegisterFromSocial reads Obj by position, so the key order
        /// listed here is the index order it expects.
        /// </summary>
        async Task<MessagingHelper<string[]>> GetSocialSettings(string socialPlatform)
        {
            MessagingHelper<string[]> response = new MessagingHelper<string[]>
            {
                Success = false
            };

            MessagingHelper<string[]> socialSettings = null;
            string socialLoginName = "";
            switch (socialPlatform)
            {
                case "fb":
                    socialSettings = await _apiService.GetSettings("FBCliendId,FBRedirectUrl,FBScope,FBAuthorizeUrl", "FACEBOOK");
                    socialLoginName = "Facebook";
                    break;
                case "google":
                    string clientId = "";
                    // Google credentials differ per OS. On iOS the full list is
                    // "GoogleClientIdiOS,GoogleRedirectUrliOS,GoogleScope,GoogleAuthorizeUrl,GoogleAcessTokenUrl",
                    // five keys whose values map to indexes 0 to 4.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            clientId = "GoogleClientIdiOS,GoogleRedirectUrliOS,";
                            break;
                        case Device.Android:
                            clientId = "GoogleClientIdAndroid,GoogleRedirectUrlAndroid,";
                            break;
                    }
                    clientId += "GoogleScope,GoogleAuthorizeUrl,GoogleAcessTokenUrl";
                    socialSettings = await _apiService.GetSettings(clientId, "GOOGLE");
                    socialLoginName = "Google";
                    break;
            }
            // A failed request is checked before an empty result. Both produce Success false with
            // a message naming the platform through socialLoginName.
            if (!socialSettings.Success)
            {
                response.Message = $"Erro ao obter dados do {socialLoginName}. Por favor tente mais tarde";
                response.Success = false;
            }
            else if (socialSettings.Obj.Count() == 0)
            {
                response.Message = $"Não conseguimos obter as settings do {socialLoginName}. Por favor tente mais tarde";
                response.Success = false;
            }
            else
            {
                response.Success = true;
                response.Obj = socialSettings.Obj;
            }
            return response;
        }
        /// <summary>
        /// Command handler for the social buttons. Apple finishes entirely inside this call.
        /// Facebook and Google only launch the authenticator here and finish later in
        /// OnAuthCompleted or OnAuthError. IsLoading and IsFree are therefore reset as soon as this
        /// method returns, which for the OAuth platforms is once the login UI has been launched.
        /// </summary>
        async void LoginOrRegisterFromSocial(string socialPlatform)
        {
            IsLoading = true;
            try
            {
                OAuth2Authenticator authenticator = null;
                if (socialPlatform == "apple")
                {
                    // The spinner is cleared before the native Apple sheet appears.
                    IsLoading = false;
                    _socialLoginType = SocialLoginType.APPLE;
                    var appleSignInService = DependencyService.Get<IAppleSignInService>();
                    var appleAccount = await appleSignInService.SignInAsync();                 
                    if (appleAccount != null)
                    {
                       var ac = new Account();
                       // When the Apple result carries no Email, the value comes from the "email"
                       // claim of the ID token payload.
                       var email = string.IsNullOrEmpty(appleAccount.Email) ? appleAccount.IdToken.Payload["email"].ToString() : appleAccount.Email;
                        // The property names match those the OAuth flow puts on an Account, so
                        // LoginCallback can read "access_token" and "email" the same way. For
                        // Apple, "access_token" holds the Apple user id, and that is what
                        // ValidateSocialToken sends.
                        ac.Properties.Add("access_token", appleAccount.UserId);
                        ac.Properties.Add("refresh_token", appleAccount.RefreshToken);
                        ac.Properties.Add("email", email);
                        ac.Properties.Add("access_token2", appleAccount.AccessToken);

                        // Three outcomes follow. If Success is false, the message is shown. If Obj
                        // is true, the user is registered and logged in. If Obj is false, the user
                        // is not registered and is asked whether to register.
                        var appleLoginResponse = await LoginCallback(ac);
                        if (appleLoginResponse.Success)
                        {
                            if (appleLoginResponse.Obj)
                            {
                                NavigateCommand.Execute("/MainMasterDetailPage/NavigationPage/MainPage");
                            }
                            else
                            {
                                var userDecisionToRegister = await _pageDialogService.DisplayAlertAsync("TelbeVia", "Verificamos que o utilizador ainda não está registado na Aplicação TelbeVia. Para poder continuar terá que se registar. Pretende fazê-lo?", "Sim", "Não");
                                if (userDecisionToRegister)
                                {
                                    NavigateCommand.Execute("app:///MainNavigationPage/LoginPage/RegisterPage?rtype=apple");
                                }
                                else
                                {
                                    NavigateCommand.Execute("app:///MainNavigationPage/LoginPage/");
                                }
                            }
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("TelbeVia", appleLoginResponse.Message, "Ok");
                        }
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não conseguimos carregar os seus dados da Apple", "Ok");
                    }
                }
                else
                {
                    var oAuthSettings = await GetSocialSettings(socialPlatform);
                    if (oAuthSettings.Success)
                    {
                        var appSocials = oAuthSettings.Obj;

                        // Indexes follow the key order in GetSocialSettings. For Facebook, 0 is
                        // the client id, 2 the scope, 3 the authorize URL and 1 the redirect URL.
                        // Google also passes an empty client secret and index 4 as the access
                        // token URL, and the final true asks Xamarin.Auth for native UI.
                        switch (socialPlatform)
                        {
                            case "fb":
                                _socialLoginType = SocialLoginType.FACEBOOK;
                                authenticator = new OAuth2Authenticator(
                                                        appSocials[0],
                                                        appSocials[2],
                                                        new System.Uri(appSocials[3]),
                                                        new System.Uri(appSocials[1]),
                                                        null);
                                break;
                            case "google":
                                _socialLoginType = SocialLoginType.GOOGLE;
                                authenticator = new OAuth2Authenticator(
                                                        appSocials[0],
                                                        "",
                                                        appSocials[2],
                                                        new System.Uri(appSocials[3]),
                                                        new System.Uri(appSocials[1]),
                                                        new System.Uri(appSocials[4]),
                                                        null,
                                                        true);

                                // Google-only options. The user may cancel, the authenticator
                                // shows no error UI of its own (OnAuthError only logs), and
                                // cookies are cleared so an earlier browser session is not reused.
                                authenticator.AllowCancel = true;
                                authenticator.ShowErrors = false;
                                authenticator.ClearCookiesBeforeLogin = true;
                                break;
                        }


                        // Both handlers detach themselves from the sender when either one fires.
                        authenticator.Completed += OnAuthCompleted;
                        authenticator.Error += OnAuthError;

                        // The authenticator is kept in a static holder so the login in progress
                        // can be reached from outside this view model.
                        AuthenticationState.Authenticator = authenticator;
                        var presenter = new OAuthLoginPresenter();
                        authenticator.Title = "Autenticar";

                        presenter.Login(authenticator);
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("TelbeVia", oAuthSettings.Message, "Ok");
                    }
                }
                
                IsFree = true;
            }
            catch(Exception ex)
            {
                // Exceptions whose message starts with "logincanceled" count as a user cancel: no
                // alert is shown, but the app still returns to a fresh login page.
                if (!ex.Message.StartsWith("logincanceled"))
                {
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não foi possível carregar dados corretamente. Por favor tente mais tarde.", "Ok");
                }
                NavigateCommand.Execute("app:///MainNavigationPage/LoginPage/");
            }
            IsFree = true;
            IsLoading = false;
        }

        /// <summary>
        /// Returns Success false with a message on any failure, including exceptions. On success,
        /// Obj is true when the email is registered and the server accepted the social token, and
        /// false for a new user. The account is saved before any details are fetched, so it stays
        /// stored even if later steps fail.
        /// </summary>
        async Task<MessagingHelper<bool>> LoginCallback(Account account)
        {
            MessagingHelper<bool> response = new MessagingHelper<bool>
            {
                Success = false,
                Message = "",
                Obj = false
            };
            try
            {
                if (account == null)
                {
                    response.Success = false;
                    response.Message = "Não foi possível receber dados da plataforma social";
                    return response;
                }
               
                // The assignment inside the call also sets _account, which the rest of the method
                // reads.
                await SecureStorageAccountStore.SaveAsync(_account = account, Constants.AppName);

                User socialAccount = null;
                //Obter dados socials
                switch (_socialLoginType)
                {
                    case SocialLoginType.FACEBOOK:
                        socialAccount = await GetFacebookAccountDetails(_account);
                        break;
                    case SocialLoginType.GOOGLE:
                        socialAccount = await GetGoogleAccountDetails(_account);
                        break;
                }

                // For Apple, socialAccount stays null, so the platform check is what lets the
                // Apple flow continue.
                if (socialAccount != null || _socialLoginType == SocialLoginType.APPLE)
                {
                    string email = _socialLoginType == SocialLoginType.APPLE ? account.Properties["email"] : socialAccount.Email;
                    var getUserByEmail = await _apiService.IsUserRegistered(email);

                    // Cleared before the registration result is acted on, so any alert that
                    // follows is not shown behind the spinner.
                    IsLoading = false;

                    if (getUserByEmail.Success)
                    {
                       
                        if (getUserByEmail.Obj) // User is register
                        {
                            // Only registered users are logged in. The token sent is the account's
                            // "access_token" property, which is the user id for Apple.
                            var validateUserSocialResponse = await ValidateSocialToken(_account.Properties["access_token"], email);

                            if (validateUserSocialResponse.Success)
                            {
                                response.Success = true;
                                response.Obj = true;
                            }
                            else
                            {
                                response.Success = false;
                                response.Message = validateUserSocialResponse.Message;
                            }
                        }
                        else // User is not register
                        {
                            response.Success = true;
                            response.Obj = false;
                        }
                    }
                    else
                    {
                        response.Success = false;
                        response.Message = "Neste momento não conseguimos ligar ao servidor. Por favor tente mais tarde";
                    }
                }
                else
                {
                    IsLoading = false;
                    response.Success = false;
                    response.Message = "Neste momento não conseguimos ligar ao servidor da rede social para proceder ao registo. Por favor tente mais tarde";
                }
            }
            catch (Exception)
            {
                response.Message = "Erro ao fazer login com a rede social";
                response.Success = false;
            }
            IsLoading = false;

            return response;
        }

        /// <summary>
        /// Runs when the OAuth authenticator finishes. If the user did not authenticate, only
        /// IsLoading is cleared. Otherwise it handles the same three outcomes as the Apple path,
        /// but opens registration by relative navigation with an rtype derived from
        /// _socialLoginType.
        /// </summary>
        async void OnAuthCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            var authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                authenticator.Completed -= OnAuthCompleted;
                authenticator.Error -= OnAuthError;
            }

            if (e.IsAuthenticated)
            {
               var loginCallback = await LoginCallback(e.Account);
                if (loginCallback.Success)
                {
                    if (loginCallback.Obj)
                    {
                        NavigateCommand.Execute("/MainMasterDetailPage/NavigationPage/MainPage");
                    }
                    else
                    {
                        var userDecisionToRegister = await _pageDialogService.DisplayAlertAsync("TelbeVia", "Verificamos que o utilizador ainda não está registado na Aplicação TelbeVia. Para poder continuar terá que se registar. Pretende fazê-lo?", "Sim", "Não");
                        if (userDecisionToRegister)
                        {
                            // Maps the login type back to the same strings used as
                            // LoginOrRegisterSocialCommand parameters.
                            var SocialType = "";
                            switch (_socialLoginType)
                            {
                                case SocialLoginType.FACEBOOK:
                                    SocialType = "fb";
                                    break;
                                case SocialLoginType.GOOGLE:
                                    SocialType = "google";
                                    break;
                                case SocialLoginType.APPLE:
                                    SocialType = "apple";
                                    break;
                            }
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("rtype", SocialType);
                            await NavigationService.NavigateAsync("RegisterPage", parameters);
                        }
                        else
                        {
                            NavigateCommand.Execute("app:///MainNavigationPage/LoginPage/");
                        }
                    }
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", loginCallback.Message, "Ok");
                }                
            }
            IsLoading = false;
        }


        /// <summary>
        /// Reads the user-info URL from server settings and requests it with an OAuth2Request bound
        /// to the account, then deserializes the JSON into a User. Returns null after an alert if
        /// the settings fail, null if there is no response, and null if the text cannot be read or
        /// parsed.
        /// </summary>
        async Task<User> GetGoogleAccountDetails(Account account)
        {
            var googleSettings = await _apiService.GetSettings("GoogleUserInfoUrl", "GOOGLE");
            if (!googleSettings.Success)
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Erro ao obter dados da Google. Por favor tente mais tarde", "Ok");
                return null;
            }
            _userInfoUrl = googleSettings.Obj[0];

            var request = new OAuth2Request("GET", new System.Uri(_userInfoUrl), null, account);
            var response = await request.GetResponseAsync();
            if (response != null)
            {
                try
                {
                    string userJson = await response.GetResponseTextAsync();
                    return JsonConvert.DeserializeObject<User>(userJson);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Same steps as GetGoogleAccountDetails, using the Facebook settings key and alert text.
        /// </summary>
        async Task<User> GetFacebookAccountDetails(Account account)
        {
            var fbSettings = await _apiService.GetSettings("FBUserInfoUrl", "FACEBOOK");
            if (!fbSettings.Success)
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Erro ao obter dados do Facebook. Por favor tente mais tarde", "Ok");
                return null;
            }
            _userInfoUrl = fbSettings.Obj[0];

            var request = new OAuth2Request("GET", new System.Uri(_userInfoUrl), null, account);
            var response = await request.GetResponseAsync();
            if (response != null)
            {
                try
                {
                    string userJson = await response.GetResponseTextAsync();
                    return JsonConvert.DeserializeObject<User>(userJson);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Detaches both handlers and writes the error to the console. No alert is shown and
        /// IsLoading is not changed here.
        /// </summary>
        void OnAuthError(object sender, AuthenticatorErrorEventArgs e)
        {
            var authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                authenticator.Completed -= OnAuthCompleted;
                authenticator.Error -= OnAuthError;

            }

            Console.WriteLine("Authentication error: " + e.Message);
        }
        #endregion

        /// <summary>
        /// Username and password login. On success, the leading "/" in the Prism URI makes this
        /// absolute navigation, which replaces the whole stack with the main master-detail page.
        /// </summary>
        async void Login()
        {
            try
            {
                IsLoading = true;
                // ConfigureAwait(true) resumes on the captured context, so the property changes
                // and navigation that follow run there.
                var response = await _apiService.Login(Username, Password).ConfigureAwait(true);
                if (response.Success)
                {
                    IsLoading = false;
                    NavigateCommand.Execute("/MainMasterDetailPage/NavigationPage/MainPage");
                }
                else
                {
                    IsLoading = false;

                    // A null server message is replaced with an empty string before display.
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", response.Message ?? "", "Ok");
                }


            }
            catch (Exception ex)
            {
                IsLoading = false;

                // On an exception, the raw exception message is what the user sees.
                await _pageDialogService.DisplayAlertAsync("TelbeVia", ex.Message, "Ok");
            }

        }

        void Navigate(string location)
        {
            // Navigation starts without being awaited, so callers continue immediately.
            NavigationService.NavigateAsync(location);
        }
        public override void OnNavigatingTo(NavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }

        /// <summary>
        /// Logs in on the server with the token, the current _socialLoginType and the email. On
        /// failure, the server message is used, or a default text when that is empty. Obj stays
        /// false in both cases, and LoginCallback reads only Success.
        /// </summary>
        public async Task<MessagingHelper<bool>> ValidateSocialToken(string accesstoken, string email = "")
        {
            MessagingHelper<bool> response = new MessagingHelper<bool>
            {
                Success = false,
                Message = "",
                Obj = false
            };

            var loginResponse = await _apiService.Login(accesstoken, _socialLoginType, email).ConfigureAwait(true);

            if (loginResponse.Success)
            {
              response.Success = true;
              response.Message = "";
            }
            else
            {
                var message = string.IsNullOrEmpty(loginResponse.Message) ? "Erro ao iniciar sessão com os dados da rede Social" : loginResponse.Message;
                response.Success = false;
                response.Message = message;
            }
            return response;
        }

        /// <summary>
        /// Opens RegisterPage relative to the current page with rtype "up", a value distinct from
        /// the social rtype values "fb", "google" and "apple".
        /// </summary>
        void RegisterUP()
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("rtype", "up");
            NavigationService.NavigateAsync("RegisterPage", parameters);
        }
    }
}
