using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using NorriRo.Host;
using NorriRo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static NorriRo.Tests.AccountTests;

namespace NorriRo.Tests
{
    // Jobs 8-14: news, provider directory, favourite providers, facilities, coverage plans, contact form.
    [Collection("app")]
    public class ServicesTests
    {
        [Fact]
        public async Task News_show_newest_first_and_a_tap_opens_its_link()
        {
            using var session = new Session();
            await Open(session, "Noticias");
            var news = await session.See("Consejos");
            // Newest first is checked by the positions of three headlines in the screen text, the
            // latest one first.
            Assert.True(news.IndexOf("Ampliamos") < news.IndexOf("Nuevo horario") && news.IndexOf("Nuevo horario") < news.IndexOf("Consejos"));
            session.Tap("Nuevo horario");
            await Opened("launcher: https://www.example.com/noticias/horario");
        }

        /// <summary>
        /// Searches one specialty in one town and expects only the matching provider. The
        /// provider's phone and address are the targets numbered one and two after that provider's
        /// line.
        /// </summary>
        [Fact]
        public async Task The_directory_finds_providers_by_specialty_and_town_and_opens_their_phone_and_address()
        {
            using var session = new Session();
            await Open(session, "Directorio");
            await Search(session, "PEDIATRIA", "BAYAMON");
            var found = await session.See("MARTINEZ SOTO, PEDRO | AVE. MAIN 45  BAYAMON PR | (787) 555-0202");
            Assert.DoesNotContain("LOPEZ", found);
            // Number returns the bracketed number of the first line holding MARTINEZ. Adding 1 or
            // 2 relies on the phone and map targets following that line directly in the screen's
            // numbering.
            session.Screen.Tap(session.Number("MARTINEZ") + 1);
            await Opened("launcher: tel:(787) 555-0202");
            session.Screen.Tap(session.Number("MARTINEZ") + 2);
            await Opened("map: 18.399,-66.156");
        }

        /// <summary>
        /// With neither picker filled, the form's own check fires. With a specialty and town that
        /// match no provider, the system message comes instead.
        /// </summary>
        [Theory]
        [InlineData(null, null, "Error: Favor de llenar la especialidad y el pueblo/estado.")]
        [InlineData("TODOS", "VIEQUES", "Mensaje del Sistema: No se encontró data con los parámetros seleccionados.")]
        public async Task A_search_without_pickers_or_matches_shows_its_alert(string specialty, string town, string alert)
        {
            using var session = new Session();
            await Open(session, "Directorio");
            await Search(session, specialty, town);
            // The wait compares the whole alert, so its text must match exactly.
            await Until(() => session.LastAlert == alert);
        }

        /// <summary>
        /// The third target after a provider's line is its star. MARTINEZ is saved and LOPEZ
        /// removed, so the favourites page afterwards lists MARTINEZ alone.
        /// </summary>
        [Fact]
        public async Task A_star_in_the_directory_adds_or_removes_a_favourite()
        {
            using var session = new Session();
            await Open(session, "Directorio");
            await Search(session, "TODOS", "TODOS");
            await session.See("MARTINEZ");
            session.Screen.Tap(session.Number("MARTINEZ") + 3);
            await Until(() => session.LastAlert == ": El proveedor fue guardado como favorito!");
            session.Screen.Tap(session.Number("LOPEZ") + 3);
            await Until(() => session.LastAlert == ": El proveedor fue eliminado como favorito!");
            session.Tap("toolbar 'Favoritos'");
            // On the favourites page the phone is printed as bare digits, unlike the formatted
            // number in the directory.
            Assert.DoesNotContain("LOPEZ", await session.See("MARTINEZ SOTO, PEDRO | AVE. MAIN 45  BAYAMON PR | 7875550202"));
        }

        /// <summary>
        /// Removes LOPEZ on the favourites page and returns to the directory. It waits for the
        /// directory's own copy of that provider to drop its favourite flag, then taps its star
        /// again, which must save rather than remove.
        /// </summary>
        [Fact]
        public async Task A_star_adds_again_the_last_favourite_removed_on_the_favourites_page()
        {
            using var session = new Session();
            await Open(session, "Directorio");
            await Search(session, "TODOS", "SAN JUAN");
            await session.See("LOPEZ");
            session.Tap("toolbar 'Favoritos'");
            await session.See("LOPEZ RAMOS, CARMEN | CALLE DEL PARQUE");
            session.Screen.Tap(session.Number("LOPEZ") + 3);
            await Until(() => session.LastAlert == ": El proveedor fue eliminado como favorito!");
            await session.Screen.Current.Navigation.PopAsync();
            await session.See("== Directorio");
            var directory = (ViewModels.DirectorioViewModel)session.Screen.Current.BindingContext;
            // The wait ends only once the directory's list has taken in the removal made on the
            // other page; until then a tap would send the old state.
            await Until(() => !directory.ProvidersList.First(p => p.npi == "1234567890").isfavorite);
            session.Screen.Tap(session.Number("LOPEZ") + 3);
            await Until(() => session.LastAlert == ": El proveedor fue guardado como favorito!");
        }

        [Fact]
        public async Task A_star_stays_as_it_was_when_the_server_cannot_save_it()
        {
            using var session = new Session();
            await Open(session, "Directorio");
            await Search(session, "TODOS", "TODOS");
            await session.See("MARTINEZ");
            // The proxy address is changed only after the search, so the star's request is the
            // first to fail.
            Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", "http://127.0.0.1:1/");
            session.Screen.Tap(session.Number("MARTINEZ") + 3);
            await Until(() => session.LastAlert == "Error: Ocurrio un error cargando la data de los proveedores favoritos");
            var directory = (ViewModels.DirectorioViewModel)session.Screen.Current.BindingContext;
            // The row with npi 1234567891 must keep isfavorite false after the failed save, not
            // show the star as set.
            Assert.False(directory.ProvidersList.First(p => p.npi == "1234567891").isfavorite);
        }

        /// <summary>
        /// A star value of 3 taps a provider's star, while 0 stands for the toolbar's favourites
        /// button; without a signed-in member each must give its own alert.
        /// </summary>
        [Theory]
        [InlineData(3, "Error: Favor acceder a su cuenta para seleccionar proveedores como favoritos.")]
        [InlineData(0, "Error: Favor acceder a su cuenta para poder ver sus proveedores favoritos.")]
        public async Task Favourites_need_a_signed_in_member(int star, string alert)
        {
            using var session = new Session();
            await Open(session, "Directorio", signIn: false);
            await Search(session, "TODOS", "TODOS");
            await session.See("MARTINEZ");
            if (star > 0) session.Screen.Tap(session.Number("MARTINEZ") + star);
            else session.Tap("toolbar 'Favoritos'");
            await Until(() => session.LastAlert == alert);
        }

        [Theory]
        [InlineData(true, ": El proveedor fue eliminado como favorito!")]
        [InlineData(false, "Error: Ocurrio un error eliminando el proveedor como favorito.")]
        public async Task The_favourites_page_lists_them_and_a_star_removes_one_only_when_the_server_does(bool serverUp, string alert)
        {
            using var session = new Session();
            await session.SignIn();
            // NavigateFromMenu(7) is expected to land on the list whose LOPEZ row is awaited next.
            await ((MainPage)Application.Current.MainPage).NavigateFromMenu(7);
            await session.See("LOPEZ RAMOS, CARMEN | CALLE DEL PARQUE 210 SUITE 3 SAN JUAN PR | 7875550201");
            if (!serverUp) Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", "http://127.0.0.1:1/");
            session.Screen.Tap(session.Number("LOPEZ") + 3);
            await Until(() => session.LastAlert == alert);
            // When the server is up, LOPEZ must be gone from the whole screen text; when it is
            // down, the row must still show.
            Assert.Equal(serverUp, !session.Screen.Show().Contains("LOPEZ"));
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("es-ES")] // a device whose numbers take a decimal comma
        public async Task Facilities_show_their_pins_and_a_pin_gives_directions_or_calls(string culture)
        {
            using var session = new Session();
            // The culture is set before the section opens, and both rows expect the same pin and
            // map texts with a decimal point, so coordinates must be written the same way in
            // either culture.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            await Open(session, "Facilidades");
            await session.See("pin 'OFICINA CENTRAL' 787-555-0321 at 18.425,-66.06");
            session.Tap("Hospitales");
            await session.See("pin 'HOSPITAL DEL SUR'");
            // The answer is queued before the tap that opens the action sheet. 'Navegar' is
            // expected to open the map, and 'Llamar' the phone launcher.
            AppHost.ActionSheetAnswers.Enqueue("Navegar");
            session.Tap("HOSPITAL DEL SUR");
            await Opened("map: 18,-66.61");
            session.Tap("Clínicas");
            await session.See("pin 'CENTRO DE DIAGNOSTICO CAGUAS'");
            AppHost.ActionSheetAnswers.Enqueue("Llamar");
            session.Tap("CENTRO DE DIAGNOSTICO CAGUAS");
            await Opened("launcher: tel:787-555-0312");
        }

        [Theory]
        [InlineData("Noticias", "Error: Ocurrio un error cargando las noticias")]
        [InlineData("Directorio", "Error: Ocurrio un error cargando la data")]
        [InlineData("Facilidades", "Error: Ocurrio un error cargando la data")]
        [InlineData("Contáctenos", "Error: Ocurrio un error cargando la data")]
        public async Task A_section_whose_data_cannot_load_shows_its_alert(string section, string alert)
        {
            using var session = new Session();
            // The session first waits for a popup on the start screen, so start-up has got that
            // far before the server address changes and only the section's own load meets the dead
            // port.
            await session.See("-- popup --");
            Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", "http://127.0.0.1:1/");
            await Open(session, section, signIn: false);
            await Until(() => session.LastAlert == alert);
        }

        [Fact]
        public async Task Each_coverage_plan_shows_its_page_and_a_pdf_link_opens_outside()
        {
            using var session = new Session();
            await Open(session, "Cubiertas");
            await session.See("web: https://www.healthplan.example/empleados-gobierno-2/");
            session.Tap("Privado");
            await session.See("web: https://www.healthplan.example/empresas-privadas/");
            const string pdf = "https://www.healthplan.example/planes/privado.pdf";
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = pdf }, pdf);
            // All walks the page's logical tree, and Single throws unless exactly one WebView is
            // found. SendNavigating raises Navigating with this args object, so the Cancel the app
            // sets is read back below.
            All(session.Screen.Current).OfType<WebView>().Single().SendNavigating(navigating);
            await Opened("launcher: " + pdf);
            Assert.True(navigating.Cancel);
        }

        [Fact]
        public async Task The_contact_form_sends_a_case_and_clears_itself()
        {
            using var session = new Session();
            await Open(session, "Contáctenos");
            await FillContact(session);
            session.Tap("'Enviar'");
            await Until(() => session.LastAlert == "Gracias!: El formulario ha sido registrado exitosamente.");
            // The screen text prints an entry as its label, a colon and its value, so a cleared
            // name leaves the line ending right after the colon.
            Assert.Contains("entry 'Nombre': " + Environment.NewLine, session.Screen.Show());
        }

        [Fact]
        public async Task A_case_takes_the_time_of_day_on_the_24_hour_clock()
        {
            using var session = new Session();
            await Open(session, "Contáctenos");
            await FillContact(session);
            // The contract is one that the server refuses.
            session.Fill("entry 'Contrato'", "9999999"); // refused after the case time is set, so the form keeps it
            // One second of slack below the start allows for a stored time with no fractions of a
            // second.
            var before = DateTime.Now.TimeOfDay - TimeSpan.FromSeconds(1);
            session.Tap("'Enviar'");
            await Until(() => session.LastAlert == "Error: Contrato no pudo ser validado.");
            // caso_hora is parsed as a TimeSpan and must fall between the clock readings around
            // the tap. A case sent at 3 pm must therefore read 15:00, since 03:00 would fall
            // outside the range.
            var time = TimeSpan.Parse(((ViewModels.ContactoViewModel)session.Screen.Current.BindingContext).CustomerServiceContact.caso_hora);
            Assert.InRange(time, before, DateTime.Now.TimeOfDay);
        }

        [Theory]
        [InlineData("entry 'Nombre'", "", "Error: Por favor llene todos los campos.")]
        [InlineData("entry 'Apellido Paterno'", "123", "Error: Los campos de Nombre, Apellidos y Ciudad no deben contener dígitos")]
        [InlineData("entry 'Contrato'", "12345", "Error: El número de contrato debe ser 7 digitos.")]
        [InlineData("entry 'Contrato'", "9999999", "Error: Contrato no pudo ser validado.")]
        [InlineData("entry 'Télefono'", "787555", "Error: El número de telefono debe tener el formato XXX-XXX-XXXX.")]
        [InlineData("entry 'Correo", "maria.example.com", "Error: Por favor ingrese un correo electrónico valido.")]
        [InlineData("entry 'Comentarios'", null, "Error: El comentario no puede exceder de 400 caracteres.")]
        public async Task The_contact_form_refuses_a_wrong_field(string field, string value, string alert)
        {
            using var session = new Session();
            await Open(session, "Contáctenos");
            await FillContact(session);
            // A null value stands for a comment of exactly 400 characters, which is expected to be
            // refused with the limit alert.
            session.Fill(field, value ?? new string('a', 400));
            session.Tap("'Enviar'");
            await Until(() => session.LastAlert == alert);
        }

        /// <summary>
        /// Shows the side menu, taps the section by its text and waits for its '== ' heading line.
        /// With signIn false, the app stays with no member signed in.
        /// </summary>
        static async Task Open(Session session, string section, bool signIn = true)
        {
            if (signIn) await session.SignIn();
            session.Screen.MenuShown = true;
            await session.See(section);
            session.Tap(section);
            await session.See("== " + section);
        }

        /// <summary>
        /// Waits until the specialty options line is shown before filling anything. A null
        /// specialty or town leaves that picker unset.
        /// </summary>
        static async Task Search(Session session, string specialty, string town)
        {
            await session.See("options: TODOS | MEDICINA");
            if (specialty != null) session.Fill("Seleccione Especialidad", specialty);
            if (town != null) session.Fill("Seleccione Pueblo", town);
            session.Tap("'Buscar'");
        }

        /// <summary>
        /// Taps the switch shown as off. Each entry is matched by the start of its label only,
        /// since the pattern has no closing quote, and the subject is picked last.
        /// </summary>
        static async Task FillContact(Session session)
        {
            await session.See("options: Información de cubierta");
            session.Tap("switch: off");
            foreach (var (field, value) in new[] { ("Nombre", "Maria"), ("Apellido Paterno", "Rivera"), ("Apellido Materno", "Ortiz"),
                ("Contrato", "1234567"), ("Dirección", "Calle 1"), ("Ciudad", "San Juan"), ("Télefono", "7875550100"),
                ("Correo", "maria.rivera@example.com"), ("Comentarios", "Necesito una tarjeta nueva") })
                session.Fill($"entry '{field}", value);
            session.Fill("Seleccione Asunto", "Tarjeta de plan");
        }

        /// <summary>
        /// Opened matches a whole recorded string, while Pdf matches only a prefix.
        /// </summary>
        static Task Opened(string what) => Until(() => { lock (StandIn.Opened) return StandIn.Opened.Contains(what); });

        /// <summary>
        /// Yields the element first, then each logical descendant depth-first through
        /// IElementController.LogicalChildren.
        /// </summary>
        static IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));
    }
}
