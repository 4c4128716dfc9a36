using TelbeLor.Helpers;
using Xunit;

namespace TelbeLor.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public void FirstStartShowsLoginAndLoadsTheTerms()
        {
            // Disposal at the end of the method stops the phone and the server, so no state
            // carries into the next test.
            using var session = new Session();
            var screen = session.StartPhone();
            Assert.StartsWith("== LOGIN [LoginPage]", screen);
            Assert.Contains("[Email: ]", screen);
            Assert.Contains("Entrar", screen);
            Assert.Contains("Termos e Condições", Settings.Terms);
            Assert.Equal("01/03/2026", Settings.TermsDate);
        }

        [Fact]
        public void LoginWithEmailAndPasswordOpensTheMainPage()
        {
            using var session = new Session();
            var screen = session.LogIn();
            Assert.StartsWith("== TelbeVia [MainPage]", screen);
            Assert.Contains("Olá Ana!", screen);
            Assert.Contains("40", screen);
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndStays()
        {
            using var session = new Session();
            var screen = session.LogIn(password: "Errada1");
            Assert.Contains("ALERT TelbeVia: Email ou palavra-passe incorretos. [Ok]", screen);
            // Dismissing the alert leaves the login page in place rather than moving on.
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("answer Ok"));
        }

        [Fact]
        public void EntrarDoesNothingWhileTheEmailIsNotAnAddress()
        {
            using var session = new Session();
            var screen = session.LogIn(email: "ana@example");
            Assert.StartsWith("== LOGIN [LoginPage]", screen);
            Assert.DoesNotContain("ALERT", screen);
            // An empty token shows that no login request was sent or saved.
            Assert.Equal("", Settings.TokenValue);
        }

        [Fact]
        public void SavedSessionGoesStraightToTheMainPageUntilTheServerForgetsIt()
        {
            using var session = new Session();
            session.LogIn();
            Assert.StartsWith("== TelbeVia [MainPage]", session.StartPhone());
            // The restarted server binds a new port and knows no session, so the next StartPhone
            // reads the new Api URL and gets its saved token rejected.
            session.StartServer();
            Assert.StartsWith("== LOGIN [LoginPage]", session.StartPhone());
        }

        [Fact]
        public void LogoutFromTheMenuLeadsToLoginAlsoAfterARestart()
        {
            using var session = new Session();
            session.LogIn();
            var menu = session.Do("menu");
            Assert.Contains("Olá Ana", menu);
            // The character class accepts either decimal separator, since the points may be
            // formatted with a comma or a dot.
            Assert.Matches(@"Tens 40[.,]50 pontos!", menu);
            Assert.StartsWith("== LOGIN [LoginPage]", session.Do("tap SAIR"));
            Assert.StartsWith("== LOGIN [LoginPage]", session.StartPhone());
        }
    }
}
