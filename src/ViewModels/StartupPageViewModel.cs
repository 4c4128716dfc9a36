using TelbeLor.DTO;
using TelbeLor.Helpers;
using TelbeLor.Helpers.DTO;
using TelbeLor.Interfaces;
using Plugin.Settings.Abstractions;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using Xamarin.Auth;
using Xamarin.Forms;

namespace TelbeLor.ViewModels
{
	public class StartupPageViewModel : ViewModelBase
    {
		private IApiService _apiService;
		private INavigationService _navigationService;
        private IPageDialogService _pageDialogService;
		private Account _account;
		public StartupPageViewModel(INavigationService navigationService,
			IApiService apiService, IPageDialogService pageDialogService): base( navigationService)
		{
			_navigationService = navigationService;
			_apiService = apiService;
            _pageDialogService = pageDialogService;
		}

		async System.Threading.Tasks.Task LoadDataFromSecureStorage()
		{
			var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.AppName);
			_account = accounts.FirstOrDefault();
		}
		/// <summary>
		/// Reads _account, so it needs LoadDataFromSecureStorage to finish first, as OnNavigatedTo
		/// ensures.
		/// </summary>
		public async System.Threading.Tasks.Task ValidateLogin()
		{
			// token check
			if(!string.IsNullOrEmpty(Settings.TokenValue))
			{
				var validtokenresult = await _apiService.ValidateToken();
				if (validtokenresult)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						_navigationService.NavigateAsync(new Uri("app:///MainMasterDetailPage/MainNavigationPage/MainPage"));
					});
				}
				else
				{
					// An expired API token falls back to logging in with the stored social token,
					// if there is one.
					if (_account != null)
					{
						var accesstoken = _account.Properties["access_token"];
						await ValidateSocialToken(accesstoken);
					}
					else
					{
						Device.BeginInvokeOnMainThread(async() =>
						{
							await _navigationService.NavigateAsync(new Uri("app:///MainNavigationPage/LoginPage"));
						});
					}
				}
			}
			else
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await _navigationService.NavigateAsync(new Uri("app:///MainNavigationPage/LoginPage"));
				});
			}
		}

		public async System.Threading.Tasks.Task ValidateSocialToken(string accesstoken)
		{
			// Logs in by token alone, passing NONE as the provider and an empty e-mail.
			var msg = await _apiService.Login(accesstoken, SocialLoginType.NONE, "").ConfigureAwait(true);
			if (msg.Success)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					_navigationService.NavigateAsync(new Uri("app:///MainMasterDetailPage/MainNavigationPage/MainPage"));
				});
			}
			else
			{
				// Removing the stored accounts stops the next start-up from trying the same
				// rejected token again.
				SecureStorageAccountStore.RemoveAccounts();
				await _pageDialogService.DisplayAlertAsync(Constants.AppName, "Erro ao entrar com a conta. Por favor verifique se já está registado na Aplicação.", "Ok");
				Device.BeginInvokeOnMainThread(async()=> {
					await _navigationService.NavigateAsync(new Uri("app:///MainNavigationPage/LoginPage"));
				});
			}
		}
		public async override void OnNavigatedTo(NavigationParameters parameters)
        {
			// LoadTerms is not awaited, so it runs alongside the storage read and login check.
			LoadTerms();
			await LoadDataFromSecureStorage();
			await ValidateLogin();
		}

		private async System.Threading.Tasks.Task LoadTerms()
		{
			var msg = await _apiService.GetApplicationTerms();
			// When Obj is null, both Terms and TermsDate are set to null.
			Settings.Terms = msg.Obj?.Term;
			Settings.TermsDate = msg.Obj?.Date.ToString("dd/MM/yyy");

		}


	}
}
