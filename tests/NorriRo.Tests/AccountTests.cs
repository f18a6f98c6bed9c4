using System.Linq;
using System.Threading.Tasks;
using NorriRo.Host;
using NorriRo.Models;
using Xunit;

namespace NorriRo.Tests
{
    // Jobs 2-7: sign-in, fingerprint, promotions, registration, account recovery, side menu.
    [Collection("app")]
    public class AccountTests
    {
        /// <summary>
        /// A signed-in member's menu lists "Perfil" but not "Inicio"; the sign-out test below
        /// checks the reverse once signed out.
        /// </summary>
        [Fact]
        public async Task Right_password_signs_in_and_the_menu_shows_the_members_entries()
        {
            using var session = new Session();
            await session.SignIn();
            await session.See("MARIA");
            session.Screen.MenuShown = true;
            var menu = await session.See("Perfil");
            Assert.DoesNotContain("Inicio", menu);
        }

        /// <summary>
        /// The first row adds one character to the right password and the second leaves it empty;
        /// StartsWith lets the alert carry more text after the expected start.
        /// </summary>
        [Theory]
        [InlineData(Session.Password + "x", "Error: Usuario o contraseña incorrecta")]
        [InlineData("", "Error: Favor llenar todos los campos.")]
        public async Task A_wrong_or_missing_password_shows_an_alert_and_stays_signed_out(string password, string alert)
        {
            using var session = new Session();
            await session.See("'Acceder'");
            session.Fill("entry 'Usuario", Session.Email);
            session.Fill("entry 'Contrase", password);
            session.Tap("'Acceder'");
            await Until(() => session.LastAlert != null);
            Assert.StartsWith(alert, session.LastAlert);
            Assert.False(Globals.Current.IsUserLoggedIn);
        }

        /// <summary>
        /// The fingerprint choice is stored during the first sign-in, so after Restart the test
        /// taps 'Cerrar' and expects the member's name and email without typing a password.
        /// </summary>
        [Fact]
        public async Task After_a_first_sign_in_the_fingerprint_signs_in_on_the_next_start()
        {
            using var session = new Session();
            AppHost.AlertAnswers.Enqueue(true); // use biometrics: yes
            await session.SignIn();
            Assert.True(Globals.Current.IsFingerprintSet);
            session.Restart();
            await session.See("'Cerrar'");
            session.Tap("'Cerrar'");
            await session.See("MARIA");
            Assert.Equal(Session.Email, Globals.Current.Email);
        }

        [Fact]
        public async Task The_fingerprint_sign_in_leaves_the_screen_free_while_the_server_answers()
        {
            using var session = new Session();
            AppHost.AlertAnswers.Enqueue(true); // use biometrics: yes
            await session.SignIn();
            session.Restart();
            await session.See("'Cerrar'");
            // The test expects OverWhileUnanswered to return true for the tap, and an alert
            // starting with "Error" to follow.
            Assert.True(session.OverWhileUnanswered(() => session.Tap("'Cerrar'")));
            await Until(() => session.LastAlert?.StartsWith("Error") == true);
        }

        [Fact]
        public async Task Home_shows_the_current_promotions_and_a_tap_opens_its_link()
        {
            using var session = new Session();
            var home = await session.See("-- popup --");
            // Counts the lines of the shown screen text that contain PromoImage; two lines means
            // two current promotions.
            Assert.Equal(2, home.Split('\n').Count(l => l.Contains("PromoImage")));
            session.Tap("PromoImage");
            await Until(() => Xamarin.Essentials.StandIn.Opened.Contains("launcher: https://www.example.com/vacunacion"));
        }

        /// <summary>
        /// Step one takes the account fields, '&gt;' moves on to the contract, birth date and last
        /// four digits, and the secret questions get different values, "0" and "2"; the
        /// options-page tests show equal values are refused.
        /// </summary>
        [Fact]
        public async Task A_member_registers_and_then_signs_in_with_the_new_account()
        {
            using var session = new Session();
            session.Tap("¡Registrate!");
            await session.See("Paso #1");
            session.Fill("entry 'Usuario", "asantos90");
            session.Fill("entry 'Correo", "ana.santos@example.com");
            session.Fill("entry 'Contraseña", "Nueva2026");
            session.Fill("entry 'Confirme", "Nueva2026");
            session.Tap("'>'");
            session.Fill("entry 'Contrato", "5550001");
            // Month/day/year, the same date the direct registration test below builds as
            // DateTime(1990, 11, 30).
            session.Fill("date:", "11/30/1990");
            session.Fill("entry 'Últimos", "4321");
            session.Tap("'>'");
            await session.See("options: ¿Cuál es el nombre");
            session.Fill("Pregunta Secreta #1", "0");
            session.Fill("entry 'Contestación #1", "Toby");
            session.Fill("Pregunta Secreta #2", "2");
            session.Fill("entry 'Contestación #2", "Escuela Central");
            session.Tap("'Completar Registro'");
            await Until(() => session.LastAlert?.StartsWith(": Su cuenta ha sido creada") == true);
            await session.SignIn("asantos90", "Nueva2026");
        }

        [Fact]
        public async Task Registration_refuses_passwords_that_differ()
        {
            using var session = new Session();
            // The view model is built directly, bypassing the screens; the cast assumes the
            // current page sits two levels under a MainPage. Every field but the confirmation is
            // filled with valid values, so the mismatch is the check expected to fail.
            var model = new ViewModels.RegistroViewModel(null, (Views.MainPage)session.Screen.Current.Parent.Parent)
            {
                Password = "Nueva2026", ConfirmPassword = "Nueva2027", NumContrato = "5550001",
                SelectedQuestion1 = new Questions(), SelectedQuestion2 = new Questions(), DateOfBirth = new System.DateTime(1990, 11, 30),
                NewUser = new User { username = "asantos90", email = "ana.santos@example.com", lastFourSSN = "4321", answer1 = "a", answer2 = "b" }
            };
            // Register is not awaited, so the alert is polled for.
            model.Register();
            await Until(() => session.LastAlert != null);
            Assert.Equal("Error: Ambas contraseñas tienen que ser las mismas.", session.LastAlert);
        }

        /// <summary>
        /// Both recovery methods succeed for the known address; an unknown address gives the error
        /// whichever method is picked.
        /// </summary>
        [Theory]
        [InlineData("'*Contraseña'", Session.Email, ": Se le ha enviado")]
        [InlineData("'Usuario'", Session.Email, ": Se le ha enviado")]
        [InlineData("'Usuario'", "nadie@example.com", "Error: Correo electrónico no existe")]
        public async Task Recovery_sends_the_email_of_a_known_address_only(string method, string email, string alert)
        {
            using var session = new Session();
            session.Tap("¿Olvidaste");
            await session.See("'Recuperar'");
            session.Tap(method);
            session.Fill("entry 'Correo", email);
            session.Tap("'Recuperar'");
            await Until(() => session.LastAlert != null);
            Assert.StartsWith(alert, session.LastAlert);
        }

        [Fact]
        public async Task The_menu_opens_social_links_and_signs_out()
        {
            using var session = new Session();
            await session.SignIn();
            session.Screen.MenuShown = true;
            await session.See("Perfil");
            var links = session.Screen.Targets.Count;
            // Taps by the count of targets, the target the test expects to open the Instagram
            // link.
            session.Screen.Tap(links);
            await Until(() => Xamarin.Essentials.StandIn.Opened.Any(o => o.Contains("instagram")));
            // Answers yes to the sign-out confirmation.
            AppHost.AlertAnswers.Enqueue(true);
            session.Screen.MenuShown = true;
            session.Tap("Cerrar Sesión");
            await session.See("'Acceder'");
            Assert.False(Globals.Current.IsUserLoggedIn);
            session.Screen.MenuShown = true;
            Assert.Contains("Inicio", await session.See("Directorio"));
        }

        /// <summary>
        /// Polls up to 100 times with 50 ms waits, about 100 × 50 = 5000 ms in all.
        /// </summary>
        internal static async Task Until(System.Func<bool> done)
        {
            for (var i = 0; i < 100; i++)
            {
                if (done()) return;
                await Task.Delay(50);
            }
            // A last check after the loop makes a timeout fail the test instead of returning as if
            // the condition had held.
            Assert.True(done());
        }
    }
}
