/*
 * Runs the sign-up page for e-mail/password accounts and for Facebook, Google and Apple accounts.
 * The constructor loads the first stored OAuth account and fills the gender list. OnNavigatedTo
 * reads the "rtype" parameter to choose the mode; for Facebook and Google it also fetches a
 * user-info URL from the API settings and pre-fills name and e-mail from that provider. The
 * validity flags gate RegisterCommand through FormIsValid, and social mode waives both password
 * checks. Register then verifies the phone by a text code, creates the account through
 * IApiService, logs in and opens the main page.
 */
using TelbeLor.DTO;
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using ZXing;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Essentials;
using Sharpnado.MaterialFrame;
using FFImageLoading.Forms;
using Acr.UserDialogs;

namespace TelbeLor.ViewModels
{
    public class RegisterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Provider user id read from the user-info JSON for Facebook and Google; for Apple it
        /// holds the stored access token. It is passed to the social CreateUser calls.
        /// </summary>
        private string socialid;
        /// <summary>
        /// First account found in secure storage for Constants.AppName, or null when none is
        /// stored. Its Properties supply the access token for every social call and the e-mail for
        /// Apple.
        /// </summary>
        private Account _account;
        private bool _isNewCustomer;
        private string _confirmPassword;
        private string _email;
        private string _customerCard;
        private string _phoneNumber;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialogService;
        private IApiService _apiService;
        private bool _isSocialRegister;
        private string _password;
        /// <summary>
        /// Set in OnNavigatedTo from "rtype". Register uses it to pick which CreateUser call to
        /// make and passes it to the social Login.
        /// </summary>
        public SocialLoginType SocialLoginType
        {
            get { return _socialLoginType; }
            set { SetProperty(ref _socialLoginType, value); }
        }
        /// <summary>
        /// First element of the settings array returned for the chosen provider. Only the Facebook
        /// and Google paths fill and use it.
        /// </summary>
        private string _userInfoUrl;
        private bool _acceptTerms;
        private ObservableCollection<Gender> _genders;
        private Gender _selectedGender;
        private SocialLoginType _socialLoginType;
        private bool _isNameValid;
        private bool _isEmailValid;
        private bool _isPhoneValid;
        private bool _isConfirmPasswordValid;
        private bool _isPasswordValid;
        private bool _isGenderValid;
        private bool _isLoading;
        private string _name;
        private bool _canRegister;

        /// <summary>
        /// IsNotLoading has no backing field, so this setter raises it as well; otherwise bindings
        /// to the inverse would not refresh.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
                RaisePropertyChanged(nameof(IsNotLoading));
            }
        }
        public bool IsNotLoading
        {
            get { return !IsLoading; }
        }
        /// <summary>
        /// Register clears this on entry and sets it back to true on each failure path.
        /// RegisterCommand's can-execute does not read it.
        /// </summary>
        public bool CanRegister
        {
            get { return _canRegister; }
            set
            {
                SetProperty(ref _canRegister, value);
            }
        }
        public bool AcceptTerms
        {
            get { return _acceptTerms; }
            set
            {
                SetProperty(ref _acceptTerms, value);
            }
        }
        public bool IsNameValid
        {
            get { return _isNameValid; }
            set
            {
                SetProperty(ref _isNameValid, value);
                RaisePropertyChanged(nameof(IsNameNotValid));
            }
        }
        /// <summary>
        /// Computed inverse for bindings; the IsNameValid setter raises it.
        /// </summary>
        public bool IsNameNotValid
        {
            get { return !IsNameValid; }
        }
        public ObservableCollection<Gender> Genders
        {
            get { return _genders; }
            set
            {
                SetProperty(ref _genders, value);
            }
        }
        public Gender SelectedGender
        {
            get { return _selectedGender; }
            set
            {
                SetProperty(ref _selectedGender, value);
            }
        }
        public bool IsEmailValid
        {
            get { return _isEmailValid; }
            set
            {
                SetProperty(ref _isEmailValid, value);
                RaisePropertyChanged(nameof(IsEmailNotValid));
            }
        }
        public bool IsEmailNotValid
        {
            get { return !IsEmailValid; }
        }
        public bool IsPhoneValid
        {
            get { return _isPhoneValid; }
            set
            {
                SetProperty(ref _isPhoneValid, value);
                RaisePropertyChanged(nameof(IsPhoneNotValid));
            }
        }
        public bool IsPhoneNotValid
        {
            get { return !IsPhoneValid; }
        }
        public bool IsGenderValid
        {
            get { return _isGenderValid; }
            set
            {
                SetProperty(ref _isGenderValid, value);
                RaisePropertyChanged(nameof(IsGenderNotValid));
            }
        }
        public bool IsGenderNotValid
        {
            get { return !IsGenderValid; }
        }
        /// <summary>
        /// Also raises ConfirmPassword, so bindings on that field re-evaluate whenever its validity
        /// changes.
        /// </summary>
        public bool IsConfirmPasswordValid
        {
            get { return _isConfirmPasswordValid; }
            set
            {
                SetProperty(ref _isConfirmPasswordValid, value);
                RaisePropertyChanged(nameof(ConfirmPassword));
                RaisePropertyChanged(nameof(IsConfirmPasswordNotValid));
            }
        }
        /// <summary>
        /// Social sign-up has no password, so the error indicator stays off whatever the flag
        /// holds. IsSocialRegister raises this property when it changes.
        /// </summary>
        public bool IsConfirmPasswordNotValid
        {
            get
            {
                if (IsSocialRegister)
                {
                    return false;
                }
                else
                {
                    return !IsConfirmPasswordValid;
                }
            }
        }

        public bool IsPasswordValid
        {
            get { return _isPasswordValid; }
            set
            {
                SetProperty(ref _isPasswordValid, value);
                RaisePropertyChanged(nameof(IsPasswordNotValid));
            }
        }
        public bool IsPasswordNotValid
        {
            get
            {
                if (IsSocialRegister)
                {
                    return false;
                }
                else
                {
                    return !IsPasswordValid;
                }
            }
        }
        /// <summary>
        /// OnNavigatedTo sets this to true for any "rtype" other than "up". The two password error
        /// getters read it, so they are raised here to refresh.
        /// </summary>
        public bool IsSocialRegister
        {
            get { return _isSocialRegister; }
            set
            {
                SetProperty(ref _isSocialRegister, value);
                RaisePropertyChanged(nameof(IsPasswordNotValid));
                RaisePropertyChanged(nameof(IsConfirmPasswordNotValid));
            }
        }
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        public bool IsNewCustomer
        {
            get { return _isNewCustomer; }
            set { SetProperty(ref _isNewCustomer, value); }
        }
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        /// <summary>
        /// Raising ConfirmPassword lets anything bound to the confirm field re-evaluate when the
        /// password changes.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value);
                RaisePropertyChanged(nameof(ConfirmPassword));
            }
        }

        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref _confirmPassword, value); }
        }

        public string CustomerCard
        {
            get { return _customerCard; }
            set { SetProperty(ref _customerCard, value); }
        }

        public DelegateCommand RegisterCommand { get; set; }
        public DelegateCommand TermsCommand { get; set; }

        public RegisterPageViewModel(IPageDialogService pageDialogService,
            IApiService apiService,
            INavigationService navigationService) : base(navigationService)
        {
            // Starts true, so FormIsValid does not wait on a gender choice.
            IsGenderValid = true;
            IsLoading = false;
            CanRegister = true;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            this.Title = "Registar";

            // Prism re-queries FormIsValid whenever one of the observed properties raises a
            // change, which enables or disables the bound control.
            RegisterCommand = new DelegateCommand(Register, FormIsValid)
                .ObservesProperty(() => IsNameValid)
                .ObservesProperty(() => IsEmailValid)
                .ObservesProperty(() => IsPhoneValid)
                .ObservesProperty(() => IsPasswordValid)
                .ObservesProperty(() => IsConfirmPasswordValid)
                .ObservesProperty(() => AcceptTerms)
                .ObservesProperty(() => IsGenderValid);
            TermsCommand = new DelegateCommand(TermsNavigate);
            IsNewCustomer = true;
            _apiService = apiService;
            // Blocks until the secure-storage read finishes, so _account is set before
            // OnNavigatedTo and Register read its properties. The read runs on the thread pool,
            // as its continuations would wait for the blocked UI thread.
            Task.Run(() => LoadDataFromSecureStorage()).Wait();
            // A new blank Gender that is not one of the entries in Genders. Its Name is what gets
            // sent unless the user picks an entry.
            SelectedGender = new Gender();
            Genders = new ObservableCollection<Gender>();
            // Three fixed choices; their Name strings are sent to the API as they are.
            Genders.Add(new Gender() { Name="Nenhum"});
            Genders.Add(new Gender() { Name = "Masculino" });
            Genders.Add(new Gender() { Name = "Feminino" });
        }
        /// <summary>
        /// FirstOrDefault leaves _account null when no account is stored.
        /// </summary>
        async Task LoadDataFromSecureStorage()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.AppName);
            _account = accounts.FirstOrDefault();
        }
        private async void TermsNavigate()
        {
            await _navigationService.NavigateAsync("TermsPage");
        }
        /// <summary>
        /// Name, e-mail, terms, phone and gender must all hold; password and confirmation are
        /// checked only outside social mode. Example: all five true and IsPasswordValid false gives
        /// true when social, false when not.
        /// </summary>
        public bool FormIsValid()
        {
            if (IsNameValid && IsEmailValid && AcceptTerms && IsPhoneValid && IsGenderValid)
            {
                if (IsSocialRegister || IsPasswordValid)
                {
                    if (IsSocialRegister || IsConfirmPasswordValid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Without "rtype" nothing changes and the page stays in e-mail/password mode; "up" selects
        /// that mode explicitly.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters.ContainsKey("rtype"))
            {
                string rtype = (string)parameters["rtype"];
                IsSocialRegister = rtype != "up";
                if (IsSocialRegister)
                {
                    MessagingHelper<string[]> msg = null;
                    switch (rtype)
                    {
                        case "fb":
                            {
                                
                                // On failure the alert shows and the method returns.
                                // IsSocialRegister stays true but nothing is pre-filled.
                                msg = await _apiService.GetSettings("FBUserInfoUrl", "FACEBOOK");
                                if (!msg.Success)
                                {
                                    await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Erro ao obter dados do Facebook. Por favor tente mais tarde", "Ok");
                                    return;
                                }
                                SocialLoginType = SocialLoginType.FACEBOOK;
                                _userInfoUrl = msg.Obj[0];
                                break;
                            }
                        case "google":
                            {
                                
                                msg = await _apiService.GetSettings("GoogleUserInfoUrl", "GOOGLE");
                                if (!msg.Success)
                                {
                                    await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Erro ao obter dados do Google. Por favor tente mais tarde", "Ok");
                                    return;
                                }
                                _userInfoUrl = msg.Obj[0];
                                SocialLoginType = SocialLoginType.GOOGLE;
                                break;
                            }
                        case "apple":
                            {
                                SocialLoginType = SocialLoginType.APPLE;
                                break;
                            }
                        default:
                            break;
                    }
                    // Apple gets no user-info request; its e-mail and token come from the stored
                    // account's properties instead.
                    if (rtype != "apple")
                    {
                        // Xamarin.Auth's OAuth2Request attaches the stored account's access token
                        // to this GET.
                        var request = new OAuth2Request("GET", new Uri(_userInfoUrl), null, _account);
                        var response = await request.GetResponseAsync();
                        if (response != null)
                        {
                            // Deserialization errors are only logged, so Name and Email keep their
                            // current values for the user to fill in.
                            try
                            {
                                var deserializedObj = JsonConvert.DeserializeObject<User>(await response.GetResponseTextAsync());
                                Name = deserializedObj.Name;
                                Email = deserializedObj.Email;
                                this.socialid = deserializedObj.Id;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // With no provider id to fetch, the Apple access token stands in as
                        // socialid.
                        Email = _account.Properties["email"];
                        socialid = _account.Properties["access_token"];
                    }
                }
            }
        }

        /// <summary>
        /// Steps run in this order: trim, local checks (e-mail sign-up only), request a text code,
        /// prompt for it, create the account by sign-up type, log in, then open the main page.
        /// Every exit but the one to the main page clears IsLoading and sets CanRegister back to
        /// true.
        /// </summary>
        async void Register()
        {
            IsLoading = true;
            CanRegister = false;
            // Trimming first means a field that holds only spaces counts as empty in the checks
            // below.
            Name = Name.Trim();
            Email = Email.Trim();
            PhoneNumber = PhoneNumber.Trim();
            try
            {
                if (!IsSocialRegister)
                {
                    // Only e-mail sign-up is checked here; social sign-up has no password fields.
                    if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(ConfirmPassword))
                    {
                        await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Campos por preencher", "Ok");
                        IsLoading = false;
                        CanRegister = true;
                        return;
                    }
                    if (Password != ConfirmPassword)
                    {
                        await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Passwords não são iguais", "Ok");
                        IsLoading = false;
                        CanRegister = true;
                        return;
                    }
                }
                //ativar validação de número de telefone, guid será guardado no user para se possível ser validado de certeza

                var smsresp = await _apiService.RequestPhoneNumberValidation(PhoneNumber);
                // The returned id is sent together with the typed code in every CreateUser call.
                string guid = "";
                if (smsresp.Success)
                {
                    guid = smsresp.Obj;
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync(Constants.AppName, "De momento não é possível continuar o processo de registo. Por favor tente mais tarde.", "Ok");
                    IsLoading = false;
                    CanRegister = true;
                    return;
                }
                // Numeric-input prompt; result.Ok is false when the user cancels.
                var result = await UserDialogs.Instance.PromptAsync("Por favor insira o código que foi enviado por mensagem para o número " + PhoneNumber + ".", Constants.AppName, null, null, "Código Recebido", InputType.Number, null);

                // A cancelled prompt returns quietly, with no alert.
                if (!result.Ok)
                {
                    IsLoading = false;
                    CanRegister = true;
                    return;
                }
                MessagingHelper<string> msg = null;
                // Each provider call gets the stored access token and socialid, plus the same
                // phone, gender, id and code as e-mail sign-up.
                if (IsSocialRegister)
                {
                    switch (SocialLoginType)
                    {
                        case SocialLoginType.FACEBOOK:
                            msg = await _apiService.CreateUserFacebook(Name, Email, PhoneNumber, _account.Properties["access_token"], socialid, SelectedGender?.Name,guid,result.Text);
                            break;
                        case SocialLoginType.GOOGLE:
                            msg = await _apiService.CreateUserGoogle(Name, Email, PhoneNumber, _account.Properties["access_token"], socialid, SelectedGender?.Name, guid, result.Text);
                            break;
                        case SocialLoginType.APPLE:
                            msg = await _apiService.CreateUserApple(Name, Email, PhoneNumber, _account.Properties["access_token"], socialid, SelectedGender?.Name, guid, result.Text);
                            break;
                    }

                }
                else
                {
                    msg = await _apiService.CreateUser(Name, Email, PhoneNumber, Password, SelectedGender?.Name, guid, result.Text);
                }

                if (msg.Success)
                {
                    MessagingHelper<bool> m = null;
                    if (IsSocialRegister)
                        m = await _apiService.Login(_account.Properties["access_token"], SocialLoginType, Email).ConfigureAwait(true);
                    else
                        m = await _apiService.Login(Email, Password).ConfigureAwait(true);
                    if (m.Success)
                    {
                        // The leading slash makes Prism reset the navigation stack to this path,
                        // so the user cannot go back to the sign-up page.
                        await _navigationService.NavigateAsync("/MainMasterDetailPage/MainNavigationPage/MainPage");
                    }
                    else
                    {
                        IsLoading = false;
                        CanRegister = true;
                        // The account exists by now; only the login step failed.
                        await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Registo criado com sucesso, não foi possível entrar na aplicação. Tente novamente.", "Ok");
                    }

                }
                else
                {
                    // Shows the server's message; a null message becomes an empty alert text.
                    await _pageDialogService.DisplayAlertAsync(Constants.AppName, msg.Message ?? "", "Ok");
                    IsLoading = false;
                    CanRegister = true;
                }
            }
            catch
            {
                // Any exception inside the try ends here, including a failed API call or a stored
                // account without an "access_token" property.
                IsLoading = false;
                CanRegister = true;
                await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Neste momento, não foi possível fazer registo na aplicação.", "Ok");
            }
        }
    }
}
