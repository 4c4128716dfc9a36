// Phone stand-in: the platform's Sign in with Apple. A phone shows Apple's sign-in sheet; here a
// prompt asks which Apple e-mail signs in, and the API stand-in's Apple stand-in gives its user
// id and tokens.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelbeLor.Helpers;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Xamarin.Forms;

namespace Phone
{
    public class AppleSignInService : IAppleSignInService
    {
        public async Task<AppleAccount> SignInAsync()
        {
            var email = await Application.Current.MainPage.DisplayPromptAsync("Apple", "Email do Apple ID", "Continuar", "Cancelar");
            if (string.IsNullOrEmpty(email))
                return null;
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(new Uri(new Uri(Settings.UrlApi), "/social/apple/signin?email=" + Uri.EscapeDataString(email)));
                if (!response.IsSuccessStatusCode)
                    return null;
                var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                return new AppleAccount
                {
                    UserId = (string)answer["user_id"],
                    AccessToken = (string)answer["access_token"],
                    RefreshToken = (string)answer["refresh_token"],
                    IdToken = new JwtSecurityToken((string)answer["id_token"])
                };
            }
        }
    }
}
