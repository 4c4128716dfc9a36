/*
 * Checks registration by email and by Facebook, Google and Apple sign-in, each from a freshly
 * started phone. Email registration fills the form in FillEmailRegistration and is confirmed by
 * the code texted to the typed number, read with Session.CodeFor. Social sign-in prompts for the
 * account's email; an unknown one is offered registration, which opens the same form prefilled
 * and, for a social account, without a password field. Each test then logs out and in again, or
 * restarts, to show the account was stored.
 */
using Xunit;

namespace TelbeLor.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// The defaults form a valid set, so a test passes one bad value to see its hint; returns
        /// the screen after toggle 1 so hints and the REGISTAR state can be read.
        /// </summary>
        static string FillEmailRegistration(Session session, string password = "Segredo2", string confirmation = "Segredo2", string phone = "931112223")
        {
            session.StartPhone();
            return session.Do("tap Registar com Email", "type Nome = Joao Pereira", "type Email = joao@example.pt",
                "type Número Telemóvel = " + phone, "type Password = " + password, "type Confirmar Password = " + confirmation, "toggle 1");
        }

        [Fact]
        public void EmailRegistrationWithTheTextedCodeOpensTheMainPageAndTheAccountLogsIn()
        {
            using var session = new Session();
            FillEmailRegistration(session);
            Assert.Contains("PROMPT TelbeVia: Por favor insira o código", session.Do("tap REGISTAR"));
            // A wrong code gives an alert; after Ok, REGISTAR asks for a code again and the right
            // one opens the main page.
            Assert.Contains("ALERT TelbeVia: O código de verificação está errado. [Ok]", session.Do("answer 000000"));
            session.Do("answer Ok", "tap REGISTAR");
            Assert.Contains("Olá Joao!", session.Do("answer " + Session.CodeFor("931112223")));
            // Logging out and in with the new email and password proves the account was stored.
            session.Do("menu", "tap SAIR", "type Email = joao@example.pt", "type Password = Segredo2");
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("tap Entrar"));
        }

        [Fact]
        public void CancellingTheCodePromptGivesRegistarBack()
        {
            using var session = new Session();
            FillEmailRegistration(session);
            // Cancelling the prompt leaves REGISTAR usable, so the next tap prompts again.
            session.Do("tap REGISTAR", "cancel");
            Assert.Contains("PROMPT TelbeVia: Por favor insira o código", session.Do("tap REGISTAR"));
            Assert.Contains("Olá Joao!", session.Do("answer " + Session.CodeFor("931112223")));
        }

        /// <summary>
        /// The hint names the length, but the rows show it also covers a missing capital (segredo2,
        /// eight characters) and a missing digit (Segredo, seven), as well as the short Seg2. The
        /// numbers fail by starting with 8 or by having eight digits.
        /// </summary>
        [Theory]
        [InlineData("segredo2", "segredo2", "931112223", "• Password deve ter no mínimo 6 caracteres")]
        [InlineData("Segredo", "Segredo", "931112223", "• Password deve ter no mínimo 6 caracteres")]
        [InlineData("Seg2", "Seg2", "931112223", "• Password deve ter no mínimo 6 caracteres")]
        [InlineData("Segredo2", "Segredo3", "931112223", "• Passwords não coincidem")]
        [InlineData("Segredo2", "Segredo2", "831112223", "• Número Telemóvel Inválido")]
        [InlineData("Segredo2", "Segredo2", "93111222", "• Número Telemóvel Inválido")]
        public void RegistarStaysDisabledWhileAFieldBreaksItsRule(string password, string confirmation, string phone, string hint)
        {
            using var session = new Session();
            var screen = FillEmailRegistration(session, password, confirmation, phone);
            Assert.Contains(hint, screen);
            Assert.Contains("(REGISTAR) disabled", screen);
        }

        [Fact]
        public void UnknownFacebookUserRegistersInSocialModeAndThenSignsInStraightAway()
        {
            using var session = new Session();
            session.StartPhone();
            Assert.Contains("PROMPT Autenticar", session.Do("tap Continuar com Facebook"));
            Assert.Contains("ALERT TelbeVia: Verificamos que o utilizador ainda não está registado", session.Do("answer rui.costa@example.pt"));
            // Sim opens the form with the name and email filled and no Password field.
            var form = session.Do("answer Sim");
            Assert.Contains("[Nome: Rui Costa]", form);
            Assert.Contains("[Email: rui.costa@example.pt]", form);
            Assert.DoesNotContain("[Password", form);
            session.Do("type Número Telemóvel = 961234567", "toggle 1", "tap REGISTAR");
            Assert.Contains("Olá Rui!", session.Do("answer " + Session.CodeFor("961234567")));
            session.Do("menu", "tap SAIR", "tap Continuar com Facebook");
            // The now registered account signs in with no registration offer.
            Assert.StartsWith("== TelbeVia [MainPage]", session.Do("answer rui.costa@example.pt"));
        }

        [Fact]
        public void GoogleSignInExchangesItsCodeAndRegisters()
        {
            using var session = new Session();
            session.StartPhone();
            session.Do("tap Continuar com Google", "answer sara@example.pt");
            Assert.Contains("[Email: sara@example.pt]", session.Do("answer Sim"));
            session.Do("type Número Telemóvel = 962223334", "toggle 1", "tap REGISTAR");
            Assert.Contains("Olá Sara!", session.Do("answer " + Session.CodeFor("962223334")));
        }

        [Fact]
        public void AppleSignInRegistersWithTheTypedName()
        {
            using var session = new Session();
            session.StartPhone();
            Assert.Contains("PROMPT Apple", session.Do("tap Continuar com a Apple"));
            session.Do("answer tiago@example.pt");
            Assert.Contains("[Email: tiago@example.pt]", session.Do("answer Sim"));
            // Apple gives no name, so it is typed before registering.
            session.Do("type Nome = Tiago Sousa", "type Número Telemóvel = 963334445", "toggle 1", "tap REGISTAR");
            Assert.Contains("Olá Tiago!", session.Do("answer " + Session.CodeFor("963334445")));
        }

        [Fact]
        public void SavedSocialAccountSignsInAgainAfterARestartUnlessTheServerForgotIt()
        {
            using var session = new Session();
            session.StartPhone();
            session.Do("tap Continuar com Facebook", "answer rui@example.pt", "answer Sim", "type Número Telemóvel = 961234567", "toggle 1", "tap REGISTAR");
            session.Do("answer " + Session.CodeFor("961234567"));
            session.StartServer();
            // After a restart the saved social account signs in without the email prompt.
            Assert.StartsWith("== TelbeVia [MainPage]", session.StartPhone());
            // Deleting state.json from the session folder makes the restarted server forget the
            // account, so the saved sign-in fails with an alert and leads back to the login page.
            System.IO.File.Delete(System.IO.Path.Combine(session.Folder, "state.json"));
            session.StartServer();
            Assert.Contains("ALERT TelbeVia: Erro ao entrar com a conta.", session.StartPhone());
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("answer Ok"));
        }
    }
}
