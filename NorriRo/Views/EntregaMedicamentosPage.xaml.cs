/*
 * The constructor builds the view from its markup, which hooks the navigation handler to the
 * embedded browser; each completed navigation then runs a script in the loaded page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    /// <summary>
    /// Página que mapea la visualización web del link externo para la gestión de entrega de medicamentos.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntregaMedicamentosPage : ContentView
    {
        public EntregaMedicamentosPage()
        {
            InitializeComponent();
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            var webview = (WebView)sender;
            // Needs jQuery in the loaded page, and only hides navbars outside an open drawer.
            webview.Eval("jQuery('.css-11eoasg .navbar-drawer-bar:not(.drawer-open) .navbar').hide();");
        }
    }
}
