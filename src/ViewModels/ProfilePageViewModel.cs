/*
 * Backs the user profile screen. On navigation it fetches the profile from the API service, copies
 * each field into bindable properties with nulls turned into empty strings, and snapshots the
 * loaded values into the Previous* properties. Save validates the NIF value, trims the text
 * fields, sends them as a MobileUser_DTO and returns to the main page. Account cancellation and
 * phone number change both check user input against the PreviousPhoneNumber snapshot. On success
 * they clear stored accounts and the token and Ccard settings, then reset navigation to the login
 * page. The userLeftCurrentPage flag, set in Destroy, stops late failure dialogs after the page is
 * gone.
 */
namespace TelbeLor.ViewModels
{
    using Acr.UserDialogs;
    using TelbeLor.DTO;
    using TelbeLor.Helpers;
    using TelbeLor.Interfaces;
    using TelbeLor.Models;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using System;
    using System.Collections.ObjectModel;
    using System.Text.RegularExpressions;
    using Xamarin.Essentials;

    public class ProfilePageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// Set only by Destroy. Async handlers check it after their awaited API calls, so failure
        /// dialogs and navigation are skipped once the page has been torn down. Success paths do
        /// not check it.
        /// </summary>
        private bool userLeftCurrentPage;

        private ObservableCollection<Gender> _genders;
        public ObservableCollection<Gender> Genders
        {
            get => _genders;
            set => SetProperty(ref _genders, value);
        }


        private Gender _selectedGender;
        public Gender SelectedGender
        {
            get => _selectedGender;
            set => SetProperty(ref _selectedGender, value);
        }


        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                // IsNotLoading has no backing field, so bindings to it are refreshed only by
                // raising its change here alongside IsLoading.
                SetProperty(ref _isLoading, value);
                RaisePropertyChanged(nameof(IsNotLoading));
            }
        }

        public bool IsNotLoading
        {
            get { return !IsLoading; }
        }


        private string _gender;
        public string Gender
        {
            get { return _gender; }
            set { SetProperty(ref _gender, value); }
        }


        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        private string _sage_name;
        public string SAGE_Name
        {
            get { return _sage_name; }
            set { SetProperty(ref _sage_name, value); }
        }

        private string _sage_email;
        public string SAGE_Email
        {
            get { return _sage_email; }
            set { SetProperty(ref _sage_email, value); }
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        private string _nif;
        public string NIF
        {
            get { return _nif; }
            set { SetProperty(ref _nif, value); }
        }

        private string _identificationNumber;
        public string IdentificationNumber
        {
            get { return _identificationNumber; }
            set { SetProperty(ref _identificationNumber, value); }
        }

        private string _postalCode;
        public string PostalCode
        {
            get { return _postalCode; }
            set { SetProperty(ref _postalCode, value); }
        }

        private string _address1;
        public string Address1
        {
            get { return _address1; }
            set { SetProperty(ref _address1, value); }
        }

        private string _address2;
        public string Address2
        {
            get { return _address2; }
            set { SetProperty(ref _address2, value); }
        }

        private bool _isFree;
        public bool IsFree
        {
            get { return _isFree; }
            set { SetProperty(ref _isFree, value); }
        }


        /// <summary>
        /// The Previous* values are a snapshot taken at the end of a successful load in
        /// OnNavigatedTo. ForgetUser and ChangePhoneNum compare user input with
        /// PreviousPhoneNumber, not with the editable PhoneNumber.
        /// </summary>
        private string _previousName;
        public string PreviousName
        {
            get { return _previousName; }
            set { SetProperty(ref _previousName, value); }
        }

        private string _previousEmail;
        public string PreviousEmail
        {
            get { return _previousEmail; }
            set { SetProperty(ref _previousEmail, value); }
        }

        private string _previousPhoneNumber;
        public string PreviousPhoneNumber
        {
            get { return _previousPhoneNumber; }
            set { SetProperty(ref _previousPhoneNumber, value); }
        }

        private string _previousNIF;
        public string PreviousNIF
        {
            get { return _previousNIF; }
            set { SetProperty(ref _previousNIF, value); }
        }

        private string _previousPostalCode;
        public string PreviousPostalCode
        {
            get { return _previousPostalCode; }
            set { SetProperty(ref _previousPostalCode, value); }
        }

        private string _previousAddress1;
        public string PreviousAddress1
        {
            get { return _previousAddress1; }
            set { SetProperty(ref _previousAddress1, value); }
        }

        private string _previousAddress2;
        public string PreviousAddress2
        {
            get { return _previousAddress2; }
            set { SetProperty(ref _previousAddress2, value); }
        }

        private string _previousGender;
        public string PreviousGender
        {
            get { return _previousGender; }
            set { SetProperty(ref _previousGender, value); }
        }
        public DelegateCommand ChangePasswordCommand { get; set; }
        public DelegateCommand SaveCommand { get; set; }
        public DelegateCommand ChangePhoneNumber { get; set; }
        public DelegateCommand ForgetUserCommand { get; set; }
        public DelegateCommand ToPoliciesCommand { get; set; }

        public ProfilePageViewModel(INavigationService navigationService, IApiService apiService, IPageDialogService pageDialogService)
            : base(navigationService)
        {
            this.Title = "Perfil de Utilizador";
            _navigationService = navigationService;
            _apiService = apiService;
            _pageDialogService = pageDialogService;
            SaveCommand = new DelegateCommand(Save);
            ForgetUserCommand = new DelegateCommand(ForgetUser);
            ChangePhoneNumber = new DelegateCommand(ChangePhoneNum);
            // Passes the currently bound Email, not the loaded snapshot, to the ChangePassword
            // page under the key "email".
            ChangePasswordCommand = new DelegateCommand(async () =>
             {
                 var navigationParams = new NavigationParameters();
                 navigationParams.Add("email", Email);
                 await _navigationService.NavigateAsync("ChangePassword", navigationParams);
             });
            ToPoliciesCommand = new DelegateCommand(async () =>
            {
                await _navigationService.NavigateAsync("TermsPage");
            });

            // Placeholder until OnNavigatedTo replaces it with the matching list entry, or with
            // null when the loaded gender matches none of the three names.
            SelectedGender = new Gender();
            Genders = new ObservableCollection<Gender>();
            // These names are compared by exact string equality with the gender returned by the
            // API, and the selected entry's Name is what Save sends back.
            this.Genders.Add(new Gender { Name = "Nenhum" });
            this.Genders.Add(new Gender { Name = "Masculino" });
            this.Genders.Add(new Gender { Name = "Feminino" });

        }

        /// <summary>
        /// Cancels the account in four gated steps: a confirm dialog, a phone number prompt, a
        /// comparison with the loaded number, then the API call. Cancelling or failing any gate
        /// returns before the API is called.
        /// </summary>
        private async void ForgetUser()
        {

            bool AcceptPrompt = await _pageDialogService.DisplayAlertAsync("TelbeVia", "Tem a certeza que pretende anular a conta? Esta ação é irreversível!", "Aceitar", "Cancelar");
            if (!AcceptPrompt)
                return;

            var DeactivationDialog = await UserDialogs.Instance.PromptAsync("Para proceder com a anulação, por favor insira o Número de Telemóvel que usa nesta conta:", "TelbeVia", null, null, "Número de Telemóvel", Acr.UserDialogs.InputType.Phone);
            if (!DeactivationDialog.Ok)
                return;
            if (string.IsNullOrEmpty(DeactivationDialog.Text))
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Número de Telemóvel inválido", "Ok");
                return;
            }
            // Only the typed text is trimmed. It must equal the number loaded with the profile, by
            // exact string comparison.
            if (DeactivationDialog.Text.Trim() != this.PreviousPhoneNumber)
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Número de Telemóvel inserido é diferente do Número de Telemóvel da conta", "Ok");
                return;
            }

            // On success the local session is cleared in order: stored accounts, then the token
            // setting, then the Ccard setting, so a QR view built afterwards has no card value.
            // The absolute path then resets the navigation stack to the login page.
            var message = await _apiService.ForgetUser();
            if (message.Success)
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Anulação de Conta efetuada", "Ok");
                SecureStorageAccountStore.RemoveAccounts();
                Settings.TokenValue = string.Empty;
                Settings.Ccard = string.Empty;
                await _navigationService.NavigateAsync("/NavigationPage/LoginPage");
                return;
            }
            if (userLeftCurrentPage)
                return;
            await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não foi possível anular a conta, por favor tente mais tarde.", "Ok");
            return;
        }


        /// <summary>
        /// Accepts only a nine-character string whose first digit is 1, 2, 5, 6 or 9 and whose last
        /// digit equals a mod-11 check digit computed from the first eight digits, weighted 9 down
        /// to 2. Example for "123456789": 1*9+2*8+3*7+4*6+5*5+6*4+7*3+8*2 = 156, 156 % 11 = 2, 11 -
        /// 2 = 9, which equals the last digit, so the result is true. A null argument throws on the
        /// Length read.
        /// </summary>
        internal bool CheckNIF(string nif)
        {
            if (nif.Length == 9)
            {
                Boolean check = false;
                string[] NIFaux = new string[9]; // array with each number of nif
                string v = "";
                int i;
                int checkdigitaux;
                long tab = 0;

                if (nif != "")//if the nif editbox has something typed in, loads up each number in the array
                {
                    NIFaux[0] = Convert.ToString(nif[0]);
                    NIFaux[1] = Convert.ToString(nif[1]);
                    NIFaux[2] = Convert.ToString(nif[2]);
                    NIFaux[3] = Convert.ToString(nif[3]);
                    NIFaux[4] = Convert.ToString(nif[4]);
                    NIFaux[5] = Convert.ToString(nif[5]);
                    NIFaux[6] = Convert.ToString(nif[6]);
                    NIFaux[7] = Convert.ToString(nif[7]);
                    NIFaux[8] = Convert.ToString(nif[8]);

                    v = NIFaux[0];

                    if (NIFaux[0] == "1" || NIFaux[0] == "2" || NIFaux[0] == "5" || NIFaux[0] == "6" || NIFaux[0] == "9")
                    {
                        // The first digit takes weight 9, and the loop adds positions 1 to 7 with
                        // weights 8 down to 2, so together they cover the first eight digits.
                        tab = Convert.ToInt32(v) * 9;
                        for (i = 2; i <= 8; i++)
                        {
                            // A non-digit character makes Convert.ToInt32 throw a FormatException,
                            // which in Save lands in the generic error catch.
                            tab += Convert.ToInt32(NIFaux[i - 1]) * (10 - i);
                        }

                        // Remainders 0 and 1 give 11 and 10, and both map to check digit 0.
                        tab = 11 - tab % 11;
                        if (tab >= 10)
                        {
                            tab = 0;
                        }
                        checkdigitaux = Convert.ToInt32(NIFaux[8]); // the last number of the nif is the check digit

                        if (tab == checkdigitaux)
                        {
                            check = true;

                        }

                    }

                }

                return check;
            }else
                return false;
        }

        /// <summary>
        /// Moves the account to a new number in two server round trips.
        /// RequestPhoneNumberValidation returns an identifier in Obj, and UpdateMobileNum needs
        /// that identifier, the code the user typed and the same number. Success invalidates the
        /// session, so the user is logged out before the confirmation is shown.
        /// </summary>
        private async void ChangePhoneNum()
        {
            var chooseNewNumber = await UserDialogs.Instance.PromptAsync("Escolha o Número de Telemóvel da conta à qual se quer associar.", "Escolha Número Telemóvel", null, null, "Número de Telemóvel", Acr.UserDialogs.InputType.Phone);
            if (!chooseNewNumber.Ok)
                return;
            string newNumber = chooseNewNumber.Text;
            // Compared untrimmed against the loaded snapshot; an equal number is rejected before
            // any validation or API call.
            if (newNumber == PreviousPhoneNumber)
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Telemóvel escolhido igual ao Telemóvel atual.", "Ok");
                return;
            }
            if (!ValidateMobileNum(newNumber))
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Telemóvel inválido.", "Ok");
                return;
            }
            var MSG = await _apiService.RequestPhoneNumberValidation(newNumber);
            string guid = "";
            if (MSG.Success)
                guid = MSG.Obj;
            else
            {
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "De momento não é possível associar a sua conta a outro número de Telemóvel .", "Ok");
                return;
            }

            var inputCode = await UserDialogs.Instance.PromptAsync("Por favor insira o código que foi enviado por mensagem para o número " + chooseNewNumber.Text + ".", "Confirme Número Telemóvel", null, null, "Código Recebido", Acr.UserDialogs.InputType.Number);

            if (!inputCode.Ok)
                return;

            string codeReceived = inputCode.Text;

            var message = await _apiService.UpdateMobileNum(guid, codeReceived, newNumber);
            if (message.Success)
            {
                SecureStorageAccountStore.RemoveAccounts();
                Settings.TokenValue = string.Empty;
                Settings.Ccard = string.Empty;
                await _navigationService.NavigateAsync("/NavigationPage/LoginPage");
                // Shown only after the navigation to the login page has completed.
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Telemóvel alterado com sucesso. Será necessário entrar novamente na Aplicação.", "Ok");
            }
            else
            {
                if (userLeftCurrentPage)
                    return;
                // Falls back to a fixed text when the server returns no message.
                if (string.IsNullOrEmpty(message.Message))
                    message.Message = "Não é possível alterar o Número de Telemóvel, por favor tente mais tarde.";
                await _pageDialogService.DisplayAlertAsync("TelbeVia", message.Message, "Ok");
            }
        }

        /// <summary>
        /// Stops on an invalid non-empty NIF before touching any field; an empty NIF is sent as it
        /// is. Any exception thrown here ends in the catch with a generic alert.
        /// </summary>
        private async void Save()
        {
            try
            {
                if (!string.IsNullOrEmpty(NIF) && CheckNIF(NIF) == false)
                {
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", "NIF Inválido", "Ok");
                    return;
                }

                // IsFree is set false here and true after a successful load; nothing else in this
                // class reads it.
                this.IsFree = false;
                // Trim needs these fields to be non-null, which OnNavigatedTo ensures after a
                // successful load by turning nulls into empty strings.
                NIF = NIF.Trim();
                Address1 = Address1.Trim();
                Address2 = Address2.Trim();
                PostalCode = PostalCode.Trim();

                // Gender comes from SelectedGender?.Name, so it is null when the loaded gender
                // matched no list entry.
                var user = new MobileUser_DTO
                {
                    Name = this.Name,
                    Email = this.Email,
                    Mobile = this.PhoneNumber,
                    SAGE_Name = this.SAGE_Name,
                    SAGE_NIF = this.NIF,
                    SAGE_Address1 = this.Address1,
                    SAGE_Address2 = this.Address2,
                    SAGE_PostalCode = this.PostalCode,
                    Gender = SelectedGender?.Name,
                };

                IsLoading = true;

                MessagingHelper<MobileUser_DTO> messageHelper = await _apiService.SaveUserProfile(user);
                // Both outcomes leave loading state before the alert and then return to the main
                // page. Only the failure branch honours userLeftCurrentPage, and it shows the
                // server's message.
                if (messageHelper.Success)
                {
                    this.IsLoading = false;
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", "Dados Atualizados com Sucesso ", "Ok");
                    await _navigationService.NavigateAsync("/MainMasterDetailPage/NavigationPage/MainPage");
                }
                else
                {
                    if (userLeftCurrentPage)
                        return;
                    this.IsLoading = false;
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", messageHelper.Message, "Ok");
                    await _navigationService.NavigateAsync("/MainMasterDetailPage/NavigationPage/MainPage");
                }
            }
            catch (Exception)
            {
                if (userLeftCurrentPage)
                    return;
                this.IsLoading = false;
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não foi possível atualizar os dados de momento", "Ok");
            }

        }

        public override void Destroy()
        {
            // Set before base teardown so any pending async handler sees the flag when it resumes.
            userLeftCurrentPage = true;
            base.Destroy();
        }

        /// <summary>
        /// Runs on every navigation to the page, so the profile is fetched again and the Previous*
        /// snapshot is retaken each time. On failure or exception it shows an alert and sends the
        /// user to the main page.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                this.IsLoading = true;
                var messageHelper = await _apiService.GetUserProfile();
                if (messageHelper.Success)
                {
                    this.Name = messageHelper.Obj.Name == null ? "" : messageHelper.Obj.Name;
                    this.Email = messageHelper.Obj.Email == null ? "" : messageHelper.Obj.Email;

                    this.PhoneNumber = messageHelper.Obj.Mobile == null ? "" : messageHelper.Obj.Mobile;
                    this.NIF = messageHelper.Obj.SAGE_NIF == null ? "" : messageHelper.Obj.SAGE_NIF;
                    this.PostalCode = messageHelper.Obj.SAGE_PostalCode == null ? "" : messageHelper.Obj.SAGE_PostalCode;
                    this.Address1 = messageHelper.Obj.SAGE_Address1 == null ? "" : messageHelper.Obj.SAGE_Address1;
                    this.Address2 = messageHelper.Obj.SAGE_Address2 == null ? "" : messageHelper.Obj.SAGE_Address2;
                    IsFree = true;

                    this.Gender = (messageHelper.Obj.Gender == null) ? "" : messageHelper.Obj.Gender;
                    // Reset first so that a gender not in Genders, including the empty string made
                    // from a null, leaves nothing selected. With duplicate names the last match
                    // wins.
                    SelectedGender = null;
                    foreach (var g in Genders)
                    {
                        if (g.Name == Gender)
                            SelectedGender = g;
                    }
                    this.SAGE_Email = messageHelper.Obj.SAGE_Email == null ? "" : messageHelper.Obj.SAGE_Email;
                    this.SAGE_Name = messageHelper.Obj.SAGE_Name == null ? "" : messageHelper.Obj.SAGE_Name;


                    // The snapshot is taken after the null-to-empty conversion, so comparisons
                    // with it never see null after a successful load.
                    PreviousName = Name;
                    PreviousEmail = Email;
                    PreviousPhoneNumber = PhoneNumber;
                    PreviousNIF = NIF;
                    PreviousPostalCode = PostalCode;
                    PreviousAddress1 = Address1;
                    PreviousAddress2 = Address2;
                    PreviousGender = Gender;

                    this.IsLoading = false;
                }
                else
                {
                    if (userLeftCurrentPage)
                        return;
                    await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não foi possível obter a informação, por favor tente mais tarde", "Ok");
                    await _navigationService.NavigateAsync("/MainMasterDetailPage/NavigationPage/MainPage");
                    this.IsLoading = false;
                }

            }
            catch (Exception)
            {
                if (userLeftCurrentPage)
                    return;
                await _pageDialogService.DisplayAlertAsync("TelbeVia", "Não foi possível obter a informação, por favor tente mais tarde", "Ok");
                await _navigationService.NavigateAsync("/MainMasterDetailPage/NavigationPage/MainPage");
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// Accepts exactly nine characters that start with 2 or 9 and contain no ASCII letter. For
        /// example, "912345678" passes, "812345678" fails the prefix check and "91234567a" fails
        /// the letter test.
        /// </summary>
        internal bool ValidateMobileNum(string PhoneNumber)
        {
            if (PhoneNumber == null || PhoneNumber == "")
                return false;
            if (PhoneNumber.Length != 9)
                return false;
            if (Regex.IsMatch(PhoneNumber, "[a-zA-Z]"))
                return false;
            if (!PhoneNumber.StartsWith("2") && !PhoneNumber.StartsWith("9"))
                return false;
            return true;
        }
    }
}
