using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NorriRo.Host;
using NorriRo.Models;
using NorriRo.ViewModels;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static NorriRo.Tests.AccountTests;

namespace NorriRo.Tests
{
    // Jobs 15-20: member profile, virtual card, pre-authorizations (list, detail, submit),
    // utilization, certifications.
    [Collection("app")]
    public class ProfileTests
    {
        /// <summary>
        /// The current page's grandparent is cast to MainPage, and the error tests pass that page
        /// as both constructor arguments of a view model; the cast throws if the page is not nested
        /// two levels under a MainPage.
        /// </summary>
        static Views.MainPage Main(Session session) => (Views.MainPage)session.Screen.Current.Parent.Parent;

        /// <summary>Waits for the next file the app shares or opens and checks that it is a PDF.</summary>
        static async Task Pdf(int seen, string what)
        {
            // Entries before the index seen are skipped, so a file opened by an earlier step
            // cannot end the wait. The first later entry with the prefix gives its path by cutting
            // the prefix off, e.g. 'share file: /tmp/a.pdf' yields '/tmp/a.pdf'. A null result
            // means no such file yet.
            string Path() { lock (StandIn.Opened) return StandIn.Opened.Skip(seen).FirstOrDefault(o => o.StartsWith(what))?.Substring(what.Length); }
            await Until(() => Path() != null);
            // A PDF file begins with the ASCII bytes %PDF, so this checks the content rather than
            // the file name; a file shorter than four bytes makes GetString throw.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path()), 0, 4));
        }

        /// <summary>Waits, as a user waits for the busy sign, until both loads of the profile (from the page's
        /// constructor and from its appearing) are done: the later one sets the shared binding context last.</summary>
        static async Task SignInAndWait(Session session, string email = Session.Email, string password = Session.Password)
        {
            // Counts InitializeDataProfile events, reading the shared list under a lock on the
            // list itself; the difference from the count before sign-in is the number of loads
            // this sign-in has logged.
            int Loads() { lock (Analytics.Events) return Analytics.Events.Count(e => e == "InitializeDataProfile"); }
            var before = Loads();
            await session.SignIn(email, password);
            // An odd count of new events keeps the wait going, since one load of the pair is still
            // unfinished. Zero new events is also even, so in that case the wait rests on the
            // IsBusy test alone.
            await Until(() => (Loads() - before) % 2 == 0 && session.Screen.Current.BindingContext is ProfileViewModel { IsBusy: false });
        }

        /// <summary>
        /// Tab titles are looked for in quotes, the form in which the screen text shows a tappable
        /// label; '*Tarjeta' is matched with its asterisk, as the screen shows it on landing.
        /// </summary>
        [Fact]
        public async Task Sign_in_lands_on_the_profile_with_its_tabs_and_the_members_data()
        {
            using var session = new Session();
            await SignInAndWait(session);
            var profile = await session.See("FM123456701");
            foreach (var tab in new[] { "'*Tarjeta'", "'Certificaciones'", "'Pre Autos'", "'Utilización'", "'Entrega de Medicamentos'", "'Farmacia - My Benefits'" })
                Assert.Contains(tab, profile);
            Assert.Contains("MARIA RIVERA", profile);
            Assert.Contains("01/01/2026", profile);
        }

        [Fact]
        public async Task A_profile_the_server_does_not_find_shows_an_alert_and_goes_to_the_start()
        {
            using var session = new Session();
            await session.See("'Acceder'");
            Globals.Current.MemberID = "FM000000001";
            await new ProfileViewModel(Main(session), Main(session)).InitializeData();
            Assert.Equal("Error: Ocurrio un error cargando la data", session.LastAlert);
            await session.See("'Acceder'");
        }

        /// <summary>
        /// One row per member: the regular flag says whether the card shows the identification
        /// back. Each card is shared as a PDF by tapping the target whose text is the glyph string.
        /// </summary>
        [Theory]
        [InlineData(Session.Email, Session.Password, "PLAN ORO FAMILIAR", true)]
        [InlineData("jose.torres@example.com", "Secreto456A", "PLAN PLATA QUAMEMEX", false)]
        public async Task The_card_of_the_members_group_shows_turns_with_the_phone_and_is_shared_as_a_pdf(string email, string password, string plan, bool regular)
        {
            using var session = new Session();
            await SignInAndWait(session, email, password);
            var card = await session.See(plan);
            Assert.Equal(regular, card.Contains("TARJETA DE IDENTIFICACION")); // only the regular card has this back
            // The count is taken before the tap so that Pdf skips every file opened before it.
            var seen = StandIn.Opened.Count;
            session.Tap("\uF497");
            await Pdf(seen, "share file: ");

            var page = session.Screen.Current;
            // Laying the page out wider than tall stands in for turning the phone. The card is
            // then expected in the part of the screen text after the '-- popup --' marker, and
            // laying it out tall again must remove that marker.
            page.Layout(new Rectangle(0, 0, 640, 360));
            // ElementAtOrDefault(1) is null while no popup marker shows, so the comparison with
            // true stays false and the wait goes on.
            await Until(() => session.Screen.Show().Split("-- popup --").ElementAtOrDefault(1)?.Contains(plan) == true);
            page.Layout(new Rectangle(0, 0, 360, 640));
            Assert.DoesNotContain("-- popup --", session.Screen.Show());
        }

        [Fact]
        public async Task A_tapped_pre_authorization_opens_its_detail()
        {
            using var session = new Session();
            await SignInAndWait(session);
            session.Tap("'Pre Autos'");
            // The list is awaited before the tap, because Tap resolves its target number from the
            // screen as it is at that moment.
            await session.See("5002");
            session.Tap("5002");
            var detail = await session.See("ESPIROMETRIA");
            Assert.Contains("LUIS RIVERA ORTIZ", detail);
        }

        [Fact]
        public async Task A_pre_authorization_with_a_photo_is_submitted_and_listed_as_pending()
        {
            // A one-pixel PNG is placed in a fresh temporary folder named by NORRIRO_PICKER_DIR,
            // which gives 'Adjuntar Foto' a file to attach. The variable is cleared after
            // submitting, so later sessions do not see the folder.
            var photos = Directory.CreateTempSubdirectory("norriro-photos").FullName;
            File.WriteAllBytes(Path.Combine(photos, "orden.png"), ContentViewService.OnePixelPng);
            Environment.SetEnvironmentVariable("NORRIRO_PICKER_DIR", photos);
            using var session = new Session();
            await SignInAndWait(session);
            session.Tap("'Pre Autos'");
            session.Tap("'Someter Pre Autorización'");
            // The 'as' cast yields null until the submit page is current, so the wait also covers
            // the navigation to that page.
            await Until(() => (session.Screen.Current.BindingContext as SometerPreAutoViewModel)?.IsBusy == false); // the facilities are loaded
            session.Fill("picker 'Seleccione Suscriptor", "LUIS RIVERA");
            session.Fill("entry 'Teléfono", "787-555-0199");
            // '>' moves the form to its next step. The facility name appearing shows that the
            // second step's pickers are filled only after their options exist.
            session.Tap("'>'");
            await session.See("HOSPITAL DEL SUR");
            session.Fill("picker 'Seleccione Tipo", "Cirugía");
            session.Fill("picker 'Seleccione Facilidad", "HOSPITAL DEL SUR");
            session.Tap("'>'");
            session.Tap("'Añadir Foto'");
            session.Tap("'Adjuntar Foto'");
            // '1 de 10 fotos' confirms that the picked file was attached before the form is
            // submitted.
            await session.See("1 de 10 fotos");
            session.Tap("'Someter'");
            // Only the start of the accepted alert is compared, so any text the app adds after it
            // does not matter.
            await Until(() => session.LastAlert?.StartsWith(": Su petición fue recibida") == true);
            await session.See("'*Pre Autos'");
            Environment.SetEnvironmentVariable("NORRIRO_PICKER_DIR", null);
            // Reads the stored pre-authorizations for FM1234567 through the same proxy call the
            // app uses. It expects the new entry for the dependent at the chosen facility with
            // estatus P.
            var auths = Tools.consumeProxy<Authorizations>("SearchPAs", "FM1234567").body.First().cirauths;
            Assert.Contains(auths, a => a.nom_adep == "LUIS RIVERA ORTIZ" && a.estatus == "P" && a.medi_nomb == "HOSPITAL DEL SUR");
        }

        /// <summary>
        /// The view model is built directly instead of walking the form. Every field gets a valid
        /// value, and only the one the row names is spoiled. 'other family' picks a member ID
        /// outside the signed-in family, so the refusal comes back from the server.
        /// </summary>
        [Theory]
        [InlineData("member", "Error: Favor seleccionar un suscriptor.")]
        [InlineData("phone", "Error: Los números de telefono deben tener el formato XXX-XXX-XXXX.")]
        [InlineData("date", "Error: La fecha de servicio no puede ser menor a la fecha de hoy.")]
        [InlineData("photo", "Error: Favor tomarle o adjuntar una foto de la orden médica.")]
        [InlineData("other family", "Error: Hubo un problema procesando su pedido!")]
        public async Task A_pre_authorization_with_a_wrong_field_or_refused_by_the_server_shows_an_alert(string wrong, string alert)
        {
            using var session = new Session();
            await session.See("'Acceder'");
            var model = new SometerPreAutoViewModel(Main(session), Main(session))
            {
                CurrentMemberDetail = new ObservableCollection<InformixMemberDetail> { new InformixMemberDetail { memberid = "FM123456701", name = "MARIA", lname1 = "RIVERA" } },
                SelectedMember = new InformixMemberDetail { memberid = wrong == "other family" ? "FM765432101" : "FM123456702", name = "LUIS", lname1 = "RIVERA" },
                SelectedPreAuthType = SometerPreAutoViewModel._preAuthType.First(),
                SelectedLocation = new Office { code = "HOSP01", officename = "HOSPITAL DEL SUR" },
                NewPreAuth = new PreAuthorizationsInsert { Pre_Telephone = wrong == "phone" ? "7875550199" : "787-555-0199" },
                ServiceDate = wrong == "date" ? DateTime.Today.AddDays(-1) : DateTime.Today,
            };
            // SelectedMember is cleared after the initializer, so the member check is the only one
            // that can fail.
            if (wrong == "member") model.SelectedMember = null;
            // Every row except 'photo' gets one attached picture; the photo check is the one that
            // needs none.
            if (wrong != "photo") model.PreAuthImages.Add(new Picture { ImageBytes = ContentViewService.OnePixelPng });
            // The call is not awaited; the test waits instead for the alert it raises.
            model.SubmitPreAuth();
            await Until(() => session.LastAlert != null);
            Assert.Equal(alert, session.LastAlert);
        }

        /// <summary>
        /// Opens utilization and pages forward with '&gt;' to the plan-cost chart. The detail then
        /// starts grouped by member and type with no claim lines, and tapping a second member and
        /// then a type shows that group's claims.
        /// </summary>
        [Fact]
        public async Task The_utilization_charts_open_the_claims_grouped_by_member_and_type()
        {
            using var session = new Session();
            await SignInAndWait(session);
            session.Tap("'Utilización'");
            await session.See("HOSP:");
            session.Tap("'>'");
            await session.See("Costo del Plan");
            session.Tap("'Detalle'");
            var detail = await session.See("Detalle Utilización");
            Assert.Contains("FM123456701 | 04", detail);
            Assert.DoesNotContain("VISITA", detail);
            session.Tap("FM123456702");
            session.Tap("MED");
            await session.See("VISITA PEDIATRICA");
        }

        [Fact]
        public async Task Utilization_details_without_claims_show_an_alert()
        {
            using var session = new Session();
            await session.See("'Acceder'");
            var model = new UtilizationPageViewModel(Main(session), Main(session));
            // One member and an empty claims list are fed straight into the model, so the detail
            // command has nothing to show.
            model.InitializeData(new List<InformixMemberDetail> { new InformixMemberDetail { memberid = "FM123456701", effectivedate = "01/01/2026" } }, new List<UtilizationDetails>());
            model.UtilizationDetailCommand.Execute(null);
            await Until(() => session.LastAlert != null);
            Assert.StartsWith("Error Utilización: No se encontro utilización", session.LastAlert);
        }

        /// <summary>
        /// seen is taken once for both actions. The certificate matches the 'share file: ' prefix
        /// and the report matches 'open file: ', so the different prefixes keep the second Pdf from
        /// matching the first file.
        /// </summary>
        [Fact]
        public async Task A_certificate_is_shared_and_the_utilization_report_opened_as_pdf_files()
        {
            using var session = new Session();
            await SignInAndWait(session);
            session.Tap("'Certificaciones'");
            await session.See("Seleccione Certificado");
            session.Fill("picker 'Seleccione Suscriptor", "LUIS RIVERA");
            session.Fill("picker 'Seleccione Certificado", "Visión");
            var seen = StandIn.Opened.Count;
            session.Tap("'Enviar'");
            await Pdf(seen, "share file: ");
            session.Fill("picker 'Seleccione Certificado", "Reporte Utilización");
            session.Tap("'Descargar'");
            await Pdf(seen, "open file: ");
        }

        /// <summary>
        /// Each row gets one step further. The first has no member, the next no certificate, then a
        /// Maternidad certificate, then a Cubierta Especial certificate for this member. The last
        /// is a valid choice whose download is expected to fail once the username in Globals is
        /// swapped.
        /// </summary>
        [Theory]
        [InlineData(null, null, null, "Error: Favor seleccionar suscriptor.")]
        [InlineData("MARIA RIVERA", null, null, "Error: Favor seleccionar certificado.")]
        [InlineData("LUIS RIVERA", "Maternidad", null, "Error: No se permite descargar un certificado de maternidad")]
        [InlineData("LUIS RIVERA", "Cubierta Especial", null, "Error: La cubierta especial solamente")]
        [InlineData("MARIA RIVERA", "Visión", "jtorres85", "Error: Ocurrió un error descargando la certificación.")]
        public async Task A_certificate_with_a_wrong_choice_or_refused_by_the_server_shows_an_alert(string member, string certificate, string user, string alert)
        {
            using var session = new Session();
            await SignInAndWait(session);
            session.Tap("'Certificaciones'");
            await session.See("Seleccione Certificado");
            if (member != null) session.Fill("picker 'Seleccione Suscriptor", member);
            if (certificate != null) session.Fill("picker 'Seleccione Certificado", certificate);
            if (user != null) Globals.Current.Username = user;
            // Alerts left over from signing in are cleared, so LastAlert turns non-null only from
            // this tap.
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            session.Tap("'Descargar'");
            await Until(() => session.LastAlert != null);
            Assert.StartsWith(alert, session.LastAlert);
        }
    }
}
