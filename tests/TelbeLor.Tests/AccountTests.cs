/*
 * Drives the app through a Session that takes text commands (tap, type, answer, menu) and returns
 * the screen as text, then checks that text for the account flows: password recovery by emailed
 * code, profile editing and its NIF check, and password and phone number changes. It also covers
 * account closing and the terms page. Each test owns a fresh Session, disposed by using, and most
 * start in OpenProfile, which logs the sample account in first.
 */
using Xunit;

namespace TelbeLor.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Logs the sample account in, then opens the side menu and taps PERFIL; returns that
        /// screen's text so callers can read the stored fields.
        /// </summary>
        static string OpenProfile(Session session)
        {
            session.LogIn();
            return session.Do("menu", "tap PERFIL");
        }

        /// <summary>
        /// Needs the login page on screen; the email is always the sample account's, so the
        /// password decides which login the caller is checking.
        /// </summary>
        static string LogInAgain(Session session, string password)
        {
            return session.Do("type Email = ana@example.pt", "type Password = " + password, "tap Entrar");
        }

        [Fact]
        public void ForgottenPasswordIsResetWithTheEmailedCode()
        {
            using var session = new Session();
            session.StartPhone();
            session.Do("tap Esqueceu-se da palavra-passe?", "type Email = ana@example.pt");
            Assert.Contains("Foi enviado um código para o seu email.", session.Do("tap Enviar pedido de recuperação"));
            // A wrong code is tried first, so the refusal is checked before the real one, read
            // with CodeFor, is accepted.
            Assert.Contains("O código está errado ou expirou.", session.Do("type Código recebido = 1111", "tap Verificar Código"));
            session.Do("type Código recebido = " + Session.CodeFor("ana@example.pt"));
            Assert.StartsWith("== Redefinir Nova Palavra-Passe [ForgotPasswordConfirmation]", session.Do("tap Verificar Código"));
            session.Do("type Nova Palavra-Passe = Novo1234", "type Confirmar Nova Palavra-Passe = Novo1234");
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("tap Guardar Nova Palavra-Passe"));
            // The old password must now fail; its alert is dismissed with answer Ok before logging
            // in with the new one.
            Assert.Contains("ALERT TelbeVia: Email ou palavra-passe incorretos.", LogInAgain(session, "Segredo1"));
            session.Do("answer Ok");
            Assert.StartsWith("== TelbeVia [MainPage]", LogInAgain(session, "Novo1234"));
        }

        [Fact]
        public void ProfileIsSavedAndShownAgain()
        {
            using var session = new Session();
            var profile = OpenProfile(session);
            Assert.Contains("[Nome: Ana Maria Silva]", profile);
            Assert.Contains("[Número Telemóvel: 912345678]", profile);
            Assert.Contains("[Morada: Rua das Flores, 12]", profile);
            session.Do("type Morada = Avenida da Liberdade, 100");
            Assert.Contains("ALERT TelbeVia: Dados Atualizados com Sucesso  [Ok]", session.Do("tap Guardar"));
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("answer Ok"));
            Assert.Contains("[Morada: Avenida da Liberdade, 100]", session.Do("menu", "tap PERFIL"));
        }

        /// <summary>
        /// The rows fit the mod 11 check digit: for 123456789 the first eight digits weighted 9
        /// down to 2 sum to 156, 156 mod 11 is 2 and 11 − 2 = 9, the last digit, so it is saved,
        /// while 123456780 is refused. 501234560 sums to 122, remainder 1, and a remainder under 2
        /// gives 0. An empty NIF is saved.
        /// </summary>
        [Theory]
        [InlineData("123456780", true)]
        [InlineData("323456789", true)]
        [InlineData("123456789", false)]
        [InlineData("501234560", false)]
        [InlineData("", false)]
        public void NifIsCheckedByItsCheckDigitBeforeSaving(string nif, bool refused)
        {
            using var session = new Session();
            OpenProfile(session);
            var screen = session.Do("type NIF = " + nif, "tap Guardar");
            // Exactly one of the two messages must appear, so a screen with both or neither fails.
            Assert.Equal(refused, screen.Contains("ALERT TelbeVia: NIF Inválido [Ok]"));
            Assert.Equal(!refused, screen.Contains("Dados Atualizados com Sucesso"));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPasswordThenChangesIt()
        {
            using var session = new Session();
            OpenProfile(session);
            var form = session.Do("tap Alterar Palavra-Passe", "type Palavra-Passe Atual = Errada12", "type Nova Palavra-Passe = Outra123");
            // With the confirmation still empty, Guardar stays disabled.
            Assert.Contains("(Guardar Nova Palavra-Passe) disabled", form);
            session.Do("type Confirmar Nova Palavra-Passe = Outra123");
            Assert.Contains("A palavra-passe atual está errada.", session.Do("tap Guardar Nova Palavra-Passe"));
            session.Do("type Palavra-Passe Atual = Segredo1");
            // A listener on a free loopback port (port 0 lets the system choose) that never
            // accepts or answers; pointing the static Settings.UrlApi at it keeps the save request
            // waiting, and while it waits the button must show disabled.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            TelbeLor.Helpers.Settings.UrlApi = "http://" + silent.LocalEndpoint + "/api/";
            Assert.Contains("(Guardar Nova Palavra-Passe) disabled", session.Do("tap Guardar Nova Palavra-Passe"));
            silent.Stop();
            // UrlApi is shared static state, so it goes back to the session's API address before
            // the next tap, which then succeeds and ends the session.
            TelbeLor.Helpers.Settings.UrlApi = session.Api;
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("show", "tap Guardar Nova Palavra-Passe"));
            Assert.StartsWith("== TelbeVia [MainPage]", LogInAgain(session, "Outra123"));
        }

        [Theory]
        [InlineData("912345678", "Telemóvel escolhido igual ao Telemóvel atual.")]
        [InlineData("812345678", "Telemóvel inválido.")]
        [InlineData("91234567a", "Telemóvel inválido.")]
        public void ChangePhoneNumberRefusesTheSameOrAnInvalidNumber(string number, string alert)
        {
            using var session = new Session();
            OpenProfile(session);
            session.Do("tap Alterar Número Telemóvel");
            // 912345678 is the account's own number, 812345678 starts with 8 and 91234567a holds a
            // letter; each is the answer to the number prompt and must give its alert.
            Assert.Contains("ALERT TelbeVia: " + alert, session.Do("answer " + number));
        }

        [Fact]
        public void ChangePhoneNumberWithTheTextedCodeEndsTheSession()
        {
            using var session = new Session();
            OpenProfile(session);
            session.Do("tap Alterar Número Telemóvel", "answer 919999999");
            // The code is the one texted to the new number; the change logs the user out, and the
            // profile after logging in again shows the number stored.
            var screen = session.Do("answer " + Session.CodeFor("919999999"));
            Assert.StartsWith("== LOGIN [LoginPage]", screen);
            Assert.Contains("ALERT TelbeVia: Telemóvel alterado com sucesso.", screen);
            session.Do("answer Ok");
            LogInAgain(session, "Segredo1");
            Assert.Contains("[Número Telemóvel: 919999999]", session.Do("menu", "tap PERFIL"));
        }

        [Fact]
        public void CloseAccountNeedsTheAccountsPhoneNumber()
        {
            using var session = new Session();
            OpenProfile(session);
            session.Do("tap Anular Conta", "answer Aceitar");
            // The prompt after Aceitar asks for the phone number; 919999999 is not the account's,
            // so closing is refused and the flow is started again.
            Assert.Contains("Número de Telemóvel inserido é diferente", session.Do("answer 919999999"));
            session.Do("answer Ok", "tap Anular Conta", "answer Aceitar");
            Assert.Contains("ALERT TelbeVia: Anulação de Conta efetuada", session.Do("answer 912345678"));
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("answer Ok"));
            Assert.Contains("ALERT TelbeVia: Email ou palavra-passe incorretos.", LogInAgain(session, "Segredo1"));
        }

        [Fact]
        public void TermsFromTheProfileShowTheServersTextAndDate()
        {
            using var session = new Session();
            OpenProfile(session);
            var terms = session.Do("tap Termos e Condições");
            Assert.Contains("Termos de 01/03/2026", terms);
            Assert.Contains("web: Termos e Condições Ao usar a aplicação TelbeVia", terms);
            Assert.StartsWith("== Perfil de Utilizador [ProfilePage]", session.Do("tap Continuar"));
        }
    }
}
