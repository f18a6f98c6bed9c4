/*
 * Acts as the app's shell: a master-detail page whose master is the menu and whose detail is
 * swapped among navigation pages held in MenuPages, keyed by integer section ids. The menu and
 * section pages receive this instance twice, as navigation service and as alert service, so they
 * call back here to change section, open detail pages or show alerts. NavigateFromMenu builds a
 * section's navigation page on its first request and reuses it afterwards, except the directory,
 * which is rebuilt on every call. The push and pop methods act on whatever Detail is current, so a
 * detail page opens inside the section being shown and is lost from view when another section
 * replaces it. The error alert can hand off to the phone dialer through Xamarin.Essentials.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using System;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using NorriRo.Interfaces;
using NorriRo.Models;

namespace NorriRo.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage, INavigationService, IDisplayAlertService
    {
        /// <summary>
        /// El diccionario que guarda en memoria las páginas ya cargadas
        /// </summary>
        Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        public MainPage()
        {
            // Loads the XAML, which only sets the iOS safe area so content stays clear of the
            // notch and status bar.
            InitializeComponent();
            // The menu receives this page as both its navigation and its alert service.
            this.Master = new MenuPage(this, this);
            // The starting detail is the home page with no Title set, unlike the pages the switch
            // below builds with titles.
            this.Detail = new NavigationPage(new InicioPage(this, this));
            // Keeps the menu beside the detail in portrait orientation where the device supports
            // split view, instead of only sliding it over the detail.
            this.MasterBehavior = MasterBehavior.SplitOnPortrait;

            //Iniciamos el mapeo
            MenuPages.Add((int)MenuItemType.Inicio, (NavigationPage)Detail);
        }

        /// <summary>
        /// Método asíncrono para navegar entre las páginas y asociar el ícono con su página correspondiente.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task NavigateFromMenu(int id)
        {
            /* Al tener métodos asíncronos (nunca se deben usar los await <X>.result) se preparan e inicializan las páginas */
            if (!MenuPages.ContainsKey(id))
            {
                // An id with no case adds nothing, so the MenuPages[id] lookup below throws
                // KeyNotFoundException; for example, ids 8 and 11 have no page.
                switch (id)
                {
                    // Ids are not in numeric order here; each case maps exactly one id to one
                    // section page and its title.
                    case (int)MenuItemType.Inicio:
                        MenuPages.Add(id, new NavigationPage(new InicioPage(this, this) { Title = "Inicio" }));
                        break;
                    case (int)MenuItemType.Directorio:
                        MenuPages.Add(id, new NavigationPage(new DirectorioPage(this, this) { Title = "Directorio" }));
                        break;
                    case (int)MenuItemType.Facilidades:
                        MenuPages.Add(id, new NavigationPage(new FacilidadesPage(this, this) { Title = "Facilidades" }));
                        break;
                    case (int)MenuItemType.Noticias:
                        MenuPages.Add(id, new NavigationPage(new NoticiasPage(this, this) { Title = "Noticias" }));
                        break;
                    case (int)MenuItemType.Cubiertas:
                        MenuPages.Add(id, new NavigationPage(new CubiertasPage(this, this) { Title = "Cubiertas" }));
                        break;
                    case (int)MenuItemType.Contactenos:
                        MenuPages.Add(id, new NavigationPage(new ContactoPage(this, this) { Title = "Contáctenos" }));
                        break;
                    case (int)MenuItemType.Profile:
                        MenuPages.Add(id, new NavigationPage(new ProfilePage(this, this) { Title = "Perfil" }));
                        break;
                    // This cached favourites page is separate from the one
                    // NavigateToProveedoresFavoritos pushes onto the current section's stack.
                    case (int)MenuItemType.ProveedoresFavoritos:
                        MenuPages.Add(id, new NavigationPage(new ProvFavoritosPage(this, this) { Title = "Proveedores Favoritos" }));
                        break;
                    // Account recovery and registration are shown as sections through the same
                    // cache, replacing the whole detail rather than pushing onto it.
                    case (int)MenuItemType.RecuperarCuenta:
                        MenuPages.Add(id, new NavigationPage(new RecuperarCuentaPage(this, this) { Title = "Recuperar Cuenta" }));
                        break;
                    case (int)MenuItemType.Registro:
                        MenuPages.Add(id, new NavigationPage(new RegistroPage(this, this) { Title = "Registro" }));
                        break;
                }
            }

            /* Los inicializamos después porque necesitan tener el diccionario con las páginas en referencia a ellos */
            if (id == (int)MenuItemType.Directorio && MenuPages.ContainsKey(id))
            {
                // The directory is replaced by a fresh page on every call, so it never keeps state
                // from an earlier visit, and the check below always finds it different from the
                // current Detail.
                MenuPages.Remove(id);
                MenuPages.Add(id, new NavigationPage(new DirectorioPage(this, this) { Title = "Directorio" }));
            }


            /* asignamos la actual */
            var newPage = MenuPages[id];

            // Choosing the section already on screen changes nothing and leaves the menu as it is,
            // open or closed.
            if (newPage != null && Detail != newPage)
            {
                /* Cambiamos la página actual al ID que viene del evento */
                Detail = newPage;

                // Only Android waits the 100 ms before closing the menu; other platforms close it
                // straight after the swap.
                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(100); /* Necesita unas centésimas para cerrar el Master */

                // Setting IsPresented to false closes the menu so the chosen section is visible.
                IsPresented = false; /* Cuando terminamos lo escondemos */
            }
        }

        /// <summary>
        /// Metodo asincrono para obtener el menu InicioPage
        /// </summary>
        public async Task NavigateToInicio() => await NavigateFromMenu((int)MenuItemType.Inicio);

        /// <summary>
        /// Metodo asincrono para obtener el menu DirectorioPage
        /// </summary>
        public async Task NavigateToDirectorio() => await NavigateFromMenu((int)MenuItemType.Directorio);

        /// <summary>
        /// Metodo asincrono para obtener el menu FacilidadesPage
        /// </summary>
        public async Task NavigateToFacilidades() => await NavigateFromMenu((int)MenuItemType.Facilidades);

        /// <summary>
        /// Metodo asincrono para obtener el menu NoticiasPage
        /// </summary>
        public async Task NavigateToNoticias() => await NavigateFromMenu((int)MenuItemType.Noticias);

        /// <summary>
        /// Metodo asincrono para obtener el menu CubiertasPage
        /// </summary>
        public async Task NavigateToCubiertas() => await NavigateFromMenu((int)MenuItemType.Cubiertas);

        /// <summary>
        /// Metodo asincrono para obtener el menu ContactoPage
        /// </summary>
        public async Task NavigateToContactenos() => await NavigateFromMenu((int)MenuItemType.Contactenos);

        /// <summary>
        /// Metodo asincrono que recibe por parametro un usuario y lo envia al menu del Perfil.
        /// </summary>
        public async Task NavigateToProfile(User currentUser)
        {
            // The cached section may still hold the options page of an earlier member.
            if (MenuPages.ContainsKey((int)MenuItemType.Profile))
                await MenuPages[(int)MenuItemType.Profile].PopToRootAsync();
            await NavigateFromMenu((int)MenuItemType.Profile);
        }

        /// <summary>
        /// Metodo asincrono para obtener el list ProvFavoritosPage
        /// </summary>
        public async Task NavigateToProveedoresFavoritos() => await Detail.Navigation.PushAsync(new ProvFavoritosPage(this, this) { Title = "Proveedores Favoritos" });

        /// <summary>
        /// Metodo asincrono que recibe por parametro un miembro actual y lo envia al menu de la Opciones
        /// </summary>
        public async Task NavigateToOpciones(InformixMemberDetail CurrentMemberDetail) => await Detail.Navigation.PushAsync(new OpcionesPage(this, this, CurrentMemberDetail) { Title = "Opciones" });

        /// <summary>
        /// Metodo asincrono para obtener el menu RecuperarCuentaPage
        /// </summary>
        public async Task NavigateToRecuperarCuenta() => await NavigateFromMenu((int)MenuItemType.RecuperarCuenta);

        /// <summary>
        /// Metodo asincrono para obtener el menu RegistroPage
        /// </summary>
        public async Task NavigateToRegistro() => await NavigateFromMenu((int)MenuItemType.Registro);

        /// <summary>
        /// Metodo asincrono que recibe parametro de Lista de Detalles de Utilizaciones.
        /// Retorna a la pagina Utilizacion Detalle
        /// </summary>
        public async Task NavigateToUtilizationDetails(ObservableCollection<UtilizationDetails> utilizationDetails) =>
            await Detail.Navigation.PushAsync(new UtilizacionDetallePage(utilizationDetails) { Title = "Detalle Utilización" });

        /// <summary>
        /// Metodo asincrono que recibe por parametro una pre autorización para mostrar sus detalles.
        /// Retorna a la pagina Detallar Pre Auth
        /// </summary>
        public async Task NavigateToPreAuthDetails(InformixPreAuth preAuth) =>
            await Detail.Navigation.PushAsync(new DetallePreAutosPage(preAuth) { Title = "Detalle Pre Autorización" });

        /// <summary>
        /// Metodo asincrono para obtener el menu SometerPreAutoPage
        /// </summary>
        public async Task NavigateToSubmitPreAuth(ObservableCollection<InformixMemberDetail> currentMemberDetail) =>
            await Detail.Navigation.PushAsync(new SometerPreAutoPage(this, this, currentMemberDetail) { Title = "Someter Pre Autorización" });

        /// <summary>
        /// Metodo asincrono para obtener el menu el Navigation.PopAsync();
        /// </summary>
        public async Task NavigateBackFromSubmitPreAuth() => await Detail.Navigation.PopAsync();

        /// <summary>
        /// Metodo para desplegar alerta.
        /// </summary>
        public async Task DisplayAlertBRARENEX(string title, string message, string cancel) => await DisplayAlert(title, message, cancel);

        /// <summary>
        /// Metdodo de alerta que recibe parametros para personalizar la alerta y usar en el login.
        /// </summary>
        public async Task<bool> DisplayAlertBRARENEX(string title, string message, string accept, string cancel) => await DisplayAlert(title, message, accept, cancel);

        /// <summary>
        /// Muestra una alerta en caso de error con un mensaje predeteminado.
        /// Ofrece la oportunidad de llamar al Centro de Servicios de ser necesario.
        /// </summary>
        public async Task DisplayErrorAlertBRARENEX()
        {
            // The fixed message tells the member to retry and, if the problem continues, to
            // contact member services. The four-argument overload returns true only when the
            // member taps "Llamar"; "Ok." ends the method without a call.
            bool result = await DisplayAlertBRARENEX("Error", "Ocurrió un error, favor intentar nuevamente. De continuar confrontando problemas, comuníquese con nuestro Centro de Servicios al Suscriptor.", "Llamar", "Ok.");
            if (result)
            {
                // Hands a tel: URI to the platform launcher, which opens the phone app with the
                // member services number.
                await Launcher.OpenAsync("tel:18005550100");
            }
        }
    }
}
