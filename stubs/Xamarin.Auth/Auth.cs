// Stand-in for Xamarin.Auth: the OAuth 2 flow against the provider urls the app is given. A phone
// would show the provider's sign-in screen; here OAuthLoginPresenter asks the person which e-mail
// signs in (a Forms prompt) and the provider answers the authorize request for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public abstract class Authenticator
    {
        public string Title { get; set; }

        /// <summary>
        /// AllowCancel, ShowErrors and ClearCookiesBeforeLogin are stored but read nowhere in this
        /// stub, whereas Xamarin.Auth uses them on its sign-in screen, for example to show errors
        /// to the person and to clear cookies before signing in.
        /// </summary>
        public bool AllowCancel { get; set; } = true;

        public bool ShowErrors { get; set; } = true;

        public bool ClearCookiesBeforeLogin { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        public void OnSucceeded(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));

        public void OnCancelled() => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));

        public void OnError(string message) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));
    }

    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public class OAuth2Authenticator : Authenticator
    {
        public string ClientId { get; }

        public string ClientSecret { get; }

        public string Scope { get; }

        public Uri AuthorizeUrl { get; }

        public Uri RedirectUrl { get; }

        public Uri AccessTokenUrl { get; }

        /// <summary>Implicit grant: the authorize request gives the access token.</summary>
        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
            : this(clientId, null, scope, authorizeUrl, redirectUrl, null, getUsernameAsync, isUsingNativeUI)
        {
        }

        /// <summary>Authorization code grant: the code is exchanged at the access token url.</summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
        {
            // getUsernameAsync and isUsingNativeUI are ignored in this stub, so the account's
            // Username is the e-mail typed into the prompt; Xamarin.Auth instead calls
            // getUsernameAsync with the account properties to get the username.
            ClientId = clientId;
            ClientSecret = clientSecret;
            Scope = scope;
            AuthorizeUrl = authorizeUrl;
            RedirectUrl = redirectUrl;
            AccessTokenUrl = accessTokenUrl;
        }

        /// <summary>Sends the authorize request for the login the person gave and reads the redirect.</summary>
        internal async Task SignInAsync(string login)
        {
            try
            {
                var responseType = AccessTokenUrl == null ? "token" : "code";
                // No state parameter is sent or checked, unlike Xamarin.Auth. login_hint carries
                // the typed e-mail for the provider to answer.
                var query = $"client_id={Uri.EscapeDataString(ClientId ?? "")}&redirect_uri={Uri.EscapeDataString(RedirectUrl.AbsoluteUri)}&scope={Uri.EscapeDataString(Scope ?? "")}&response_type={responseType}&login_hint={Uri.EscapeDataString(login)}";
                using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                {
                    var response = await client.GetAsync(AuthorizeUrl.AbsoluteUri + (AuthorizeUrl.Query.Length > 0 ? "&" : "?") + query);
                    var location = response.Headers.Location;
                    if (location == null)
                    {
                        OnError(await response.Content.ReadAsStringAsync());
                        return;
                    }
                    var values = Form(location.Fragment.TrimStart('#') + "&" + location.Query.TrimStart('?'));
                    if (values.TryGetValue("error", out var error))
                    {
                        OnError(error);
                        return;
                    }
                    if (AccessTokenUrl != null)
                    {
                        var exchange = await client.PostAsync(AccessTokenUrl, new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            { "grant_type", "authorization_code" },
                            { "code", values["code"] },
                            { "client_id", ClientId ?? "" },
                            { "client_secret", ClientSecret ?? "" },
                            { "redirect_uri", RedirectUrl.AbsoluteUri }
                        }));
                        var body = await exchange.Content.ReadAsStringAsync();
                        if (!exchange.IsSuccessStatusCode)
                        {
                            OnError(body);
                            return;
                        }
                        values = JObject.Parse(body).Properties().ToDictionary(p => p.Name, p => p.Value.ToString());
                    }
                    OnSucceeded(new Account { Username = login, Properties = values });
                }
            }
            catch (Exception ex)
            {
                OnError(ex.Message);
            }
        }

        static Dictionary<string, string> Form(string text)
        {
            return text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .GroupBy(p => WebUtility.UrlDecode(p[0]))
                .ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().Length > 1 ? g.First()[1] : ""));
        }
    }

    public class Response
    {
        readonly HttpResponseMessage _message;

        internal Response(HttpResponseMessage message)
        {
            _message = message;
        }

        public Task<string> GetResponseTextAsync() => _message.Content.ReadAsStringAsync();
    }

    /// <summary>A request to the provider signed with the account's access token.</summary>
    public class OAuth2Request
    {
        readonly string _method;
        readonly Uri _url;
        readonly IDictionary<string, string> _parameters;
        readonly Account _account;

        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            _method = method;
            _url = url;
            _parameters = parameters;
            _account = account;
        }

        public async Task<Response> GetResponseAsync()
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage(new HttpMethod(_method), _url);
            if (_parameters != null && _parameters.Count > 0)
                request.Content = new FormUrlEncodedContent(_parameters);
            // This stub puts the token in a Bearer header; Xamarin.Auth's OAuth2Request adds it to
            // the url as an access_token query parameter instead.
            if (_account != null && _account.Properties.TryGetValue("access_token", out var token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return new Response(await client.SendAsync(request));
        }
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>Stands in for the provider's sign-in screen: asks for the e-mail that signs in.</summary>
        public async void Login(Authenticator authenticator)
        {
            var oauth = (OAuth2Authenticator)authenticator;
            var login = await Xamarin.Forms.Application.Current.MainPage.DisplayPromptAsync(
                authenticator.Title, "Email da conta em " + oauth.AuthorizeUrl.Host, "Ok", "Cancelar", "Email", -1, Xamarin.Forms.Keyboard.Email);
            if (string.IsNullOrEmpty(login))
                authenticator.OnCancelled();
            else
                await oauth.SignInAsync(login);
        }
    }
}
