/*
 * The constructor builds the view from its markup, which hooks the navigation handler to the
 * embedded browser; each completed navigation then runs a script in the loaded page.
 */
namespace NorriRo.Views {
    /// <summary>
    /// Página que mapea la visualización web del link externo para la gestión de entrega de medicamentos.
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class EntregaMedicamentosPage : global::Xamarin.Forms.ContentView {
        
        public EntregaMedicamentosPage() {
            this.InitializeComponent();
        }
        
        private void WebView_Navigated(object sender, global::Xamarin.Forms.WebNavigatedEventArgs e) {
            var webview = (global::Xamarin.Forms.WebView)sender;
            // Needs jQuery in the loaded page, and only hides navbars outside an open drawer.
            webview.Eval("jQuery('.css-11eoasg .navbar-drawer-bar:not(.drawer-open) .navbar').hide();");
        }
    }
}
