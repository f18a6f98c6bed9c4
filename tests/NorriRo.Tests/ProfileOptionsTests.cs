/*
 * End-to-end tests of the profile's portal tabs and the options page: each signs in through a
 * Session, opens a tab, fills entries, taps a button and compares the exact alert text. Options
 * opens the options page on a given tab, Saved taps a button and checks the alert it raises, and
 * All walks the logical element tree to reach controls the screen text cannot. Some tests Restart
 * and sign in again to check that a change persisted, reusing the same Session through Options'
 * optional argument. Until comes from AccountTests through the static using.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NorriRo.Host;
using NorriRo.ViewModels;
using Xamarin.Forms;
using Xunit;
using static NorriRo.Tests.AccountTests;

namespace NorriRo.Tests
{
    // Jobs 21-26: the profile's portal tabs, and email, password, secret questions and demographic
    // changes on the options page that the profile's toolbar opens.
    [Collection("app")]
    public class ProfileOptionsTests
    {
        /// <summary>
        /// A given session is reused, so a test can reopen the page after Restart without signing
        /// in on a new one.
        /// </summary>
        static async Task<Session> Options(string tab, Session session = null)
        {
            session ??= new Session();
            await session.SignIn();
            // Options waits while a profile load runs, so a user taps again until it opens.
            await Until(() =>
            {
                // Returning true ends the polling once the toolbar item has left the screen text;
                // each poll that still sees it taps it again, and if it never leaves, Until fails
                // after about five seconds.
                if (!session.Screen.Show().Contains("toolbar 'Opciones'")) return true;
                session.Tap("toolbar 'Opciones'");
                return false;
            });
            await session.See("'Configuraciones'");
            session.Tap(tab);
            // The tab's name shown with a leading asterisk is what the test waits for after
            // tapping it.
            await session.See($"'*{tab}'");
            return session;
        }

        /// <summary>
        /// Clearing the recorded alerts first is what lets LastAlert != null stand for the alert
        /// this tap raises, not one left from signing in or an earlier step.
        /// </summary>
        static async Task Saved(Session session, string button, string alert)
        {
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            session.Tap(button);
            await Until(() => session.LastAlert != null);
            Assert.Equal(alert, session.LastAlert);
        }

        /// <summary>
        /// Yields the element and then, depth-first, every logical child: a page holding a layout
        /// with a WebView gives page, layout, WebView.
        /// </summary>
        static IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));

        [Theory]
        [InlineData("Entrega de Medicamentos")]
        [InlineData("Farmacia - My Benefits")]
        public async Task A_profile_tab_shows_its_portal(string tab)
        {
            using var session = new Session();
            await session.SignIn();
            session.Tap($"'{tab}'");
            var shown = await session.See("web: http");
            // The shown link is compared with the one the page's ProfileViewModel holds; a tab
            // name starting with "Entrega" picks the medication delivery link, the other the My
            // Benefits one.
            var profile = (ProfileViewModel)session.Screen.Current.BindingContext;
            var link = tab.StartsWith("Entrega") ? profile.EntregaMedicamentosViewModel.LinkEntregaMedicamentos : profile.MyBenefitsViewModel.LinkMyBenefits;
            Assert.Contains("web: " + link, shown);
        }

        [Theory]
        [InlineData("Entrega de Medicamentos")]
        [InlineData("Farmacia - My Benefits")]
        public async Task A_pdf_link_in_a_portal_opens_on_the_device(string tab)
        {
            using var session = new Session();
            await session.SignIn();
            session.Tap($"'{tab}'");
            await session.See("web: http");
            var url = "https://example.com/formulario.pdf";
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)All(session.Screen.Current).OfType<WebView>().Single()).SendNavigating(args);
            await Until(() => Xamarin.Essentials.StandIn.Opened.Contains("launcher: " + url));
            // The navigation must be both handed to the launcher and cancelled, so the WebView
            // does not open the PDF itself.
            Assert.True(args.Cancel);
        }

        [Fact]
        public async Task A_changed_email_signs_in_afterwards()
        {
            using var session = await Options("Configuraciones");
            // After the change, Restart and a sign-in with the new address and the default
            // password show it was stored.
            session.Fill("entry ''", "maria.nueva@example.com");
            await Saved(session, "'Cambiar Correo", "Correo Electrónico: El correo electrónico fue cambiado exitosamente.");
            session.Restart();
            await session.SignIn("maria.nueva@example.com");
        }

        /// <summary>
        /// Rows: the member's current address, a lone space, text with no domain, and the address
        /// of the other member who signs in further down.
        /// </summary>
        [Theory]
        [InlineData(Session.Email, "Error: Favor cambiar el correo electrónico.")]
        [InlineData(" ", "Error: Favor llenar el campo de correo electrónico.")]
        [InlineData("maria", "Error: Favor escribir un correo electrónico válido.")]
        [InlineData("jose.torres@example.com", "Error: El correo electrónico ya está registrado en otra cuenta.")]
        public async Task An_unchanged_empty_invalid_or_taken_email_is_refused(string email, string alert)
        {
            using var session = await Options("Configuraciones");
            session.Fill("entry ''", email);
            await Saved(session, "'Cambiar Correo", alert);
        }

        [Fact]
        public async Task A_changed_password_signs_in_afterwards()
        {
            using var session = await Options("Contraseña");
            session.Fill("entry 'Contraseña Actual", Session.Password);
            session.Fill("entry 'Contraseña Nueva", "Cambio2026");
            session.Fill("entry 'Confirmar", "Cambio2026");
            await Saved(session, "'Cambiar Contraseña'", "Contraseña: La contraseña ha sido cambiada exitosamente!");
            session.Restart();
            await session.SignIn(password: "Cambio2026");
        }

        /// <summary>
        /// Each row breaks one rule: empty, "Ab1" with 3 of 8 characters, no digit, no lowercase,
        /// no uppercase; the last has a valid new password but a wrong current one.
        /// </summary>
        [Theory]
        [InlineData(Session.Password, "", "Error: Favor llenar todos los campos.")]
        [InlineData(Session.Password, "Ab1", "Error: La contraseña debe ser de por lo menos ocho caracteres.")]
        [InlineData(Session.Password, "abcdefgh", "Error: La contraseña debe contener un digito.")]
        [InlineData(Session.Password, "ABCDEFG1", "Error: La contraseña debe contener una letra minúscula.")]
        [InlineData(Session.Password, "abcdefg1", "Error: La contraseña debe contener una letra mayúscula.")]
        [InlineData("Otra1234", "Cambio2026", "Error: La contraseña actual es incorrecta.")]
        public async Task A_new_password_must_follow_the_rules_and_the_current_one_must_match(string old, string password, string alert)
        {
            using var session = await Options("Contraseña");
            session.Fill("entry 'Contraseña Actual", old);
            session.Fill("entry 'Contraseña Nueva", password);
            session.Fill("entry 'Confirmar", password);
            await Saved(session, "'Cambiar Contraseña'", alert);
        }

        [Fact]
        public async Task The_new_password_must_be_confirmed()
        {
            using var session = await Options("Contraseña");
            session.Fill("entry 'Contraseña Actual", Session.Password);
            session.Fill("entry 'Contraseña Nueva", "Cambio2026");
            session.Fill("entry 'Confirmar", "Cambio2027");
            // Only the confirmation differs, by one digit.
            await Saved(session, "'Cambiar Contraseña'", "Error: Ambas contraseñas tienen que ser las mismas.");
        }

        [Theory]
        [InlineData(Session.Password, "1", "Contraseña: La preguntas secretas han sido cambiadas exitosamente!")]
        [InlineData(Session.Password, "0", "Error: Las preguntas secretas no pueden ser las mismas.")]
        [InlineData("", "1", "Error: Favor llenar todos los campos.")]
        [InlineData("Otra1234", "1", "Error: La contraseña es incorrecta.")]
        public async Task Secret_questions_change_with_the_password_and_two_different_questions(string password, string second, string alert)
        {
            using var session = await Options("Preguntas Secretas");
            await session.See("mascota"); // the questions load in the background
            session.Fill("entry 'Contraseña Actual", password);
            session.Fill("picker 'Pregunta #1", "0");
            session.Fill("entry 'Contestación #1", "Toby");
            session.Fill("picker 'Pregunta #2", second);
            session.Fill("entry 'Contestación #2", "Ponce");
            await Saved(session, "'Cambiar Preguntas", alert);
            // A successful change is expected to leave the first picker showing "-".
            if (alert.StartsWith("Contraseña")) Assert.Contains("picker 'Pregunta #1': -", session.Screen.Show());
        }

        [Fact]
        public async Task Loading_the_secret_questions_leaves_the_screen_free_while_the_server_answers()
        {
            using var session = new Session();
            // The view model is built directly with a null first argument, and its load is
            // expected to end in the data-loading error alert.
            var model = new CambiarPreguntasSecretasViewModel(null, (Views.MainPage)Application.Current.MainPage);
            Assert.True(session.OverWhileUnanswered(model.InitializeData));
            await Until(() => session.LastAlert == "Error: Ocurrio un error cargando la data");
        }

        [Fact]
        public async Task Changed_demographic_information_is_there_after_signing_in_again()
        {
            using var session = await Options("Información Demográfica");
            session.Fill("entry 'Dirección 1", "CALLE LUNA 45");
            session.Fill("entry 'Teléfono", "787-555-0199");
            await Saved(session, "'Guardar", "Exitoso: La información demográfica fue actualizada exitosamente!");
            session.Restart();
            // The same session goes back to the tab after Restart, where the saved address and
            // phone must show again.
            await Options("Información Demográfica", session);
            var shown = await session.See("CALLE LUNA 45");
            Assert.Contains("787-555-0199", shown);
        }

        [Fact]
        public async Task Signing_in_after_another_member_left_from_the_options_page_shows_the_new_profile()
        {
            using var session = await Options("Información Demográfica");
            // Answers yes to the sign-out confirmation.
            AppHost.AlertAnswers.Enqueue(true);
            session.Screen.MenuShown = true;
            await session.See("Cerrar Sesión");
            session.Tap("Cerrar Sesión");
            await session.SignIn("jose.torres@example.com", "Secreto456A");
            // The new member's name must show, not the first member's profile left from the
            // options page.
            await session.See("JOSE");
        }

        [Theory]
        [InlineData("Ciudad", "", "Error: Favor llenar todos los campos.")]
        [InlineData("Teléfono", "787555019", "Error: Favor escribir un número de telefono válido.")]
        public async Task Demographic_information_needs_its_fields_and_a_whole_phone_number(string entry, string value, string alert)
        {
            using var session = await Options("Información Demográfica");
            session.Fill($"entry '{entry}", value);
            await Saved(session, "'Guardar", alert);
        }
    }
}
