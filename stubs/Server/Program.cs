// API stand-in: every route that the app's ApiService and RoutesImplementation call under /api/,
// and the social sign-in stand-in under /social/.
// dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--state FILE] [--data FILE]
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class ServerApp
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            var dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            var stateFile = builder.Configuration["state"] ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelbeLor", "server-state.json");
            var store = new Store(dataFile, stateFile);
            var app = builder.Build();
            MapApi(app, store);
            MapSocial(app, store);
            return app;
        }

        static IResult Refuse(string message, int status = 400) => Results.Json(message, statusCode: status);

        static IResult Outcome(bool success, string message) => Results.Json(new { Success = success, Message = message, Obj = success });

        static Account SignedIn(HttpRequest request, Store store)
        {
            var header = request.Headers.Authorization.ToString();
            var email = store.SessionEmail(header.StartsWith("Bearer ") ? header.Substring(7).Trim() : null);
            return email == null ? null : store.Read(s => s.Accounts.FirstOrDefault(a => a.Email == email));
        }

        static IResult Session(Store store, Account account) =>
            Results.Json(new { token = store.OpenSession(account.Email), customercard = account.Card, cname = account.Name });

        static bool ValidPhone(string phone) => phone != null && Regex.IsMatch(phone, "^[29][0-9]{8}$");

        static bool ValidPassword(string password) => password != null && password.Length >= 6 && password.Any(char.IsDigit) && password.Any(char.IsUpper);

        static string ServerBase(HttpRequest request) => $"{request.Scheme}://{request.Host}";

        static void MapApi(WebApplication app, Store store)
        {
            var api = app.MapGroup("/api");

            api.MapPost("/UserApp/token", (UserBody body) =>
            {
                var account = store.Read(s => s.Accounts.FirstOrDefault(a => string.Equals(a.Email, body.Email?.Trim(), StringComparison.OrdinalIgnoreCase)));
                if (account == null || account.Password == null || account.Password != body.Password)
                    return Refuse("Email ou palavra-passe incorretos.");
                return Session(store, account);
            });

            api.MapGet("/UserApp/validatetoken", (HttpRequest request) =>
            {
                var account = SignedIn(request, store);
                return account == null ? Results.Unauthorized() : Results.Json(new { token = "", customercard = account.Card, cname = account.Name });
            });

            api.MapGet("/ApplicationsTermApi/ApplicationTerms", () => Results.Json(store.Data["terms"]));

            api.MapPost("/UserApp/GetSettings", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var group = store.Data["settings"][form["settingsGroup"].ToString()] as JsonObject;
                var names = form["settingsRequested"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
                var missing = names.Where(n => group?[n] == null).ToList();
                if (group == null || missing.Count > 0)
                    return Results.Json(new { Success = false, Message = "Definições não encontradas: " + string.Join(", ", missing), Obj = Array.Empty<string>() });
                var values = names.Select(n => ((string)group[n]).Replace("{server}", ServerBase(request))).ToArray();
                return Results.Json(new { Success = true, Message = "", Obj = values });
            });

            api.MapGet("/UserApp/Points", (HttpRequest request) =>
            {
                var account = SignedIn(request, store);
                return account == null ? Results.Unauthorized() : Results.Json(store.PointsOf(account.Card));
            });

            foreach (var (path, key) in new[] { ("/UserApp/PointsRange", "ranks"), ("/NewsApi/news", "news"), ("/DayProductApi/DayProduct", "dayProducts"), ("/PromotionApi/promotions", "promotions"), ("/StoreApi/Stores", "stores") })
                api.MapGet(path, (HttpRequest request) => SignedIn(request, store) == null ? Results.Unauthorized() : Results.Json(store.Data[key]));

            api.MapGet("/RouteApi/Route/{id:int}", (HttpRequest request, int id) =>
            {
                if (SignedIn(request, store) == null)
                    return Results.Unauthorized();
                var route = store.Data["routes"].AsArray().FirstOrDefault(r => (int)r["id"] == id);
                return route == null ? Results.NotFound() : Results.Json(route);
            });

            api.MapPost("/UserApp/RequestPhoneToken", async (HttpRequest request) =>
            {
                var phone = (await request.ReadFormAsync())["PhoneNumber"].ToString().Trim();
                if (!ValidPhone(phone))
                    return Refuse("Número de telemóvel inválido.");
                return Results.Json(store.SendPhoneCode(phone));
            });

            api.MapPost("/UserApp/userregistered", async (HttpRequest request) =>
            {
                var email = (await request.ReadFormAsync())["email"].ToString().Trim();
                return Results.Json(store.Read(s => s.Accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))));
            });

            api.MapPost("/UserApp/createuser", (RegisterBody body) =>
            {
                var user = body.User;
                if (user == null || string.IsNullOrWhiteSpace(user.Name) || string.IsNullOrWhiteSpace(user.Email) || !ValidPassword(user.Password))
                    return Refuse("Dados de registo inválidos.");
                if (!store.UsePhoneCode(body.Guid, body.Code, user.PhoneNumber))
                    return Refuse("O código de verificação está errado.");
                return Register(store, new Account { Email = user.Email.Trim(), Password = user.Password, Name = user.Name.Trim(), Mobile = user.PhoneNumber, Gender = user.Gender });
            });

            api.MapPost("/UserApp/createexistinguser", (UserBody user) =>
            {
                if (string.IsNullOrWhiteSpace(user.Email) || string.IsNullOrWhiteSpace(user.CustomerCard) || !ValidPassword(user.Password))
                    return Refuse("Dados de registo inválidos.");
                return Register(store, new Account { Email = user.Email.Trim(), Password = user.Password, Name = user.Name, Mobile = user.PhoneNumber, Card = user.CustomerCard });
            });

            foreach (var provider in new[] { "facebook", "google", "apple" })
            {
                api.MapPost($"/UserApp/{provider}register", (SocialRegisterBody body) =>
                {
                    var user = body.User;
                    var identity = user == null ? null : FindIdentity(store, provider, user.AccessToken);
                    if (identity == null || !string.Equals(identity.Email, user.Email, StringComparison.OrdinalIgnoreCase))
                        return Refuse("A conta da rede social não é válida.");
                    if (!store.UsePhoneCode(body.Guid, body.Code, user.PhoneNumber))
                        return Refuse("O código de verificação está errado.");
                    return Register(store, new Account { Email = identity.Email, Name = string.IsNullOrWhiteSpace(user.Name) ? identity.Name : user.Name.Trim(), Mobile = user.PhoneNumber, Gender = user.Gender });
                });

                api.MapPost($"/UserApp/{provider}login", (SocialBody body) => SocialLogin(store, provider, body));
            }

            api.MapPost("/UserApp/", (SocialBody body) => SocialLogin(store, null, body));

            api.MapGet("/UserApp/UserProfile", (HttpRequest request) =>
            {
                var a = SignedIn(request, store);
                if (a == null)
                    return Results.Unauthorized();
                return Results.Json(new { a.Name, a.Email, a.Mobile, a.Gender, SAGE_Name = a.Name, SAGE_Email = a.Email, SAGE_NIF = a.Nif, SAGE_Address1 = a.Address1, SAGE_Address2 = a.Address2, SAGE_PostalCode = a.PostalCode });
            });

            api.MapPost("/UserApp/UpdateUserProfile", (HttpRequest request, ProfileBody profile) =>
            {
                var signedIn = SignedIn(request, store);
                if (signedIn == null)
                    return Results.Json(new { Success = false, Message = "Sessão expirada. Entre novamente.", Obj = 0 }, statusCode: 401);
                if (string.IsNullOrWhiteSpace(profile.Name))
                    return Results.Json(new { Success = false, Message = "O nome é obrigatório.", Obj = 0 }, statusCode: 400);
                store.Change(s =>
                {
                    var a = s.Accounts.First(x => x.Email == signedIn.Email);
                    a.Name = profile.Name.Trim();
                    a.Gender = profile.Gender;
                    a.Nif = profile.SAGE_NIF;
                    a.Address1 = profile.SAGE_Address1;
                    a.Address2 = profile.SAGE_Address2;
                    a.PostalCode = profile.SAGE_PostalCode;
                    return a;
                });
                return Results.Json(new { Success = true, Message = "", Obj = 1 });
            });

            api.MapPost("/UserApp/resetpassword", async (HttpRequest request) =>
            {
                var email = (await request.ReadFormAsync())["email"].ToString().Trim();
                var account = store.Read(s => s.Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)));
                if (account == null)
                    return Outcome(false, "Não existe nenhuma conta com este email.");
                store.SendEmailCode(account.Email);
                return Outcome(true, "Foi enviado um código para o seu email.");
            });

            api.MapPost("/UserApp/resetpasswordcode", (ResetBody body) =>
                store.CheckEmailCode(Known(store, body.Email), body.Code) ? Outcome(true, "Código verificado.") : Outcome(false, "O código está errado ou expirou."));

            api.MapPost("/UserApp/resetpasswordchangepassword", (ResetBody body) =>
            {
                var email = Known(store, body.Email);
                if (!store.CheckEmailCode(email, body.Code))
                    return Outcome(false, "O código está errado ou expirou.");
                if (!ValidPassword(body.NewPassword) || body.NewPassword != body.NewPasswordConfirmed)
                    return Outcome(false, "A nova palavra-passe não é válida.");
                store.UseEmailCode(email);
                store.Change(s => s.Accounts.First(a => a.Email == email).Password = body.NewPassword);
                store.CloseSessions(email);
                return Outcome(true, "Palavra-passe alterada.");
            });

            api.MapPost("/UserApp/changepassword", (HttpRequest request, ChangePasswordBody body) =>
            {
                var account = SignedIn(request, store);
                if (account == null)
                    return Outcome(false, "Sessão expirada. Entre novamente.");
                if (account.Password != body.CurrentPassword)
                    return Outcome(false, "A palavra-passe atual está errada.");
                if (!ValidPassword(body.NewPassword) || body.NewPassword != body.NewPasswordConfirmed)
                    return Outcome(false, "A nova palavra-passe não é válida.");
                store.Change(s => s.Accounts.First(a => a.Email == account.Email).Password = body.NewPassword);
                store.CloseSessions(account.Email);
                return Outcome(true, "Palavra-passe alterada.");
            });

            api.MapPost("/UserApp/UpdateMobileNum", async (HttpRequest request) =>
            {
                var account = SignedIn(request, store);
                if (account == null)
                    return Refuse("Sessão expirada. Entre novamente.", 401);
                var form = await request.ReadFormAsync();
                var phone = form["newMobileNum"].ToString().Trim();
                if (store.Read(s => s.Accounts.Any(a => a.Mobile == phone && a.Email != account.Email)))
                    return Refuse("Este número de telemóvel já está associado a outra conta.");
                if (!store.UsePhoneCode(form["GUID"], form["Code"], phone))
                    return Refuse("O código de verificação está errado.");
                store.Change(s => s.Accounts.First(a => a.Email == account.Email).Mobile = phone);
                store.CloseSessions(account.Email);
                return Results.Json("Número de telemóvel alterado.");
            });

            api.MapPost("/UserApp/ForgetUser", (HttpRequest request) =>
            {
                var account = SignedIn(request, store);
                if (account == null)
                    return Results.Unauthorized();
                store.Change(s =>
                {
                    s.Identities.RemoveAll(i => string.Equals(i.Email, account.Email, StringComparison.OrdinalIgnoreCase));
                    return s.Accounts.RemoveAll(a => a.Email == account.Email);
                });
                store.CloseSessions(account.Email);
                return Results.Ok();
            });
        }

        /// <summary>The account's e-mail as stored, for an e-mail typed in any case.</summary>
        static string Known(Store store, string email) =>
            store.Read(s => s.Accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase))?.Email);

        static IResult Register(Store store, Account account)
        {
            var error = store.Change(s =>
            {
                if (s.Accounts.Any(a => string.Equals(a.Email, account.Email, StringComparison.OrdinalIgnoreCase)))
                    return "Já existe uma conta registada com este email.";
                if (s.Accounts.Any(a => a.Mobile == account.Mobile))
                    return "Este número de telemóvel já está associado a outra conta.";
                if (account.Card == null)
                    account.Card = (s.NextCard++).ToString();
                else if (s.Accounts.Any(a => a.Card == account.Card))
                    return "Este cartão já está associado a outra conta.";
                s.Accounts.Add(account);
                return null;
            });
            return error == null ? Results.Json("") : Refuse(error);
        }

        /// <summary>The identity whose provider token is this (for Apple, whose user id is this).</summary>
        static SocialIdentity FindIdentity(Store store, string provider, string token) =>
            store.Read(s => s.Identities.FirstOrDefault(i => (provider == null || i.Provider == provider) && token != null && (i.Provider == "apple" ? i.Id == token : i.Token == token)));

        static IResult SocialLogin(Store store, string provider, SocialBody body)
        {
            var identity = FindIdentity(store, provider, body.AccessToken);
            if (identity == null || (!string.IsNullOrEmpty(body.Email) && !string.Equals(identity.Email, body.Email, StringComparison.OrdinalIgnoreCase)))
                return Refuse("A sessão da rede social não é válida.");
            var account = store.Read(s => s.Accounts.FirstOrDefault(a => string.Equals(a.Email, identity.Email, StringComparison.OrdinalIgnoreCase)));
            return account == null ? Refuse("O utilizador não está registado.") : Session(store, account);
        }

        static SocialIdentity Identity(Store store, string provider, string email) => store.Change(s =>
        {
            var identity = s.Identities.FirstOrDefault(i => i.Provider == provider && string.Equals(i.Email, email, StringComparison.OrdinalIgnoreCase));
            if (identity == null)
            {
                var local = email.Split('@')[0];
                var name = string.Join(" ", local.Split('.', '_', '-').Where(w => w.Length > 0).Select(w => char.ToUpper(w[0]) + w.Substring(1)));
                identity = new SocialIdentity { Provider = provider, Id = Store.NewToken(), Email = email, Name = name, Token = Store.NewToken() };
                s.Identities.Add(identity);
            }
            return identity;
        });

        static string Base64Url(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        static void MapSocial(WebApplication app, Store store)
        {
            // Unlike a real provider, this signs in whoever login_hint names, with no password or
            // consent step, and creates the identity on first use. A malformed e-mail or an empty
            // redirect_uri is sent back as access_denied.
            app.MapGet("/social/{provider}/authorize", (HttpRequest request, string provider) =>
            {
                var email = request.Query["login_hint"].ToString().Trim();
                var redirect = request.Query["redirect_uri"].ToString();
                if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") || redirect.Length == 0)
                    return Results.Redirect(redirect + "#error=access_denied");
                var identity = Identity(store, provider, email);
                return request.Query["response_type"] == "code"
                    ? Results.Redirect(redirect + "?code=" + store.NewAuthorizationCode(identity.Token))
                    : Results.Redirect(redirect + "#access_token=" + identity.Token + "&token_type=bearer");
            });

            // The code is exchanged on its own, with none of the client-credential or redirect URI
            // checks that a provider's token endpoint makes.
            app.MapPost("/social/{provider}/token", async (HttpRequest request) =>
            {
                var token = store.UseAuthorizationCode((await request.ReadFormAsync())["code"]);
                return token == null ? Results.Json(new { error = "invalid_grant" }, statusCode: 400) : Results.Json(new { access_token = token, token_type = "bearer" });
            });

            app.MapGet("/social/{provider}/userinfo", (HttpRequest request, string provider) =>
            {
                var header = request.Headers.Authorization.ToString();
                var identity = FindIdentity(store, provider, header.StartsWith("Bearer ") ? header.Substring(7) : request.Query["access_token"].ToString());
                return identity == null ? Results.Unauthorized() : Results.Json(new { id = identity.Id, name = identity.Name, email = identity.Email });
            });

            app.MapGet("/social/apple/signin", (HttpRequest request) =>
            {
                var email = request.Query["email"].ToString().Trim();
                if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                    return Results.BadRequest();
                var identity = Identity(store, "apple", email);
                // This id_token is unsigned (alg none, empty signature), unlike Apple's identity
                // tokens, which Apple signs. Its payload carries only sub and email.
                var idToken = Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Base64Url(JsonSerializer.Serialize(new { sub = identity.Id, email = identity.Email })) + ".";
                return Results.Json(new { user_id = identity.Id, access_token = identity.Token, refresh_token = Store.NewToken(), id_token = idToken });
            });
        }
    }

    public record UserBody(string Name, string Email, string Password, string PhoneNumber, string CustomerCard, string Gender);

    public record RegisterBody(UserBody User, string Guid, string Code);

    public record SocialBody(string Name, string Email, string AccessToken, string PhoneNumber, string Gender);

    public record SocialRegisterBody(SocialBody User, string Guid, string Code);

    public record ProfileBody(string Name, string Email, string Mobile, string Gender, string SAGE_NIF, string SAGE_Address1, string SAGE_Address2, string SAGE_PostalCode);

    public record ResetBody(string Email, string Code, string NewPassword, string NewPasswordConfirmed);

    public record ChangePasswordBody(string Email, string CurrentPassword, string NewPassword, string NewPasswordConfirmed);
}
