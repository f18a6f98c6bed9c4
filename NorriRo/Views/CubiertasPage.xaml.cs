/*
 * Code-behind for the coverage page: it builds the XAML view, binds it to a view model made from
 * the injected services, and cleans up each loaded insurer page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CubiertasPage : ContentPage
    {
        public CubiertasPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            BindingContext = new CubiertasViewModel(navigationService, displayAlert);
        }

        /// <summary>
        /// All three tab web views share this handler, so the sender is whichever view just loaded.
        /// The footer loop always removes index 0 because getElementsByTagName returns a live
        /// collection that shrinks as each footer is removed.
        /// </summary>
        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            (sender as WebView).Eval("jQuery('#main-header').hide();");
            (sender as WebView).Eval("jQuery('#top-header').hide();");
            (sender as WebView).Eval("const footer = document.getElementsByTagName('FOOTER'); while (footer.length > 0) footer[0].remove();");
        }
    }
}
