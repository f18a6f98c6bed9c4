/*
 * Code-behind for the coverage page: it builds the XAML view, binds it to a view model made from
 * the injected services, and cleans up each loaded insurer page.
 */
namespace NorriRo.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CubiertasPage : global::Xamarin.Forms.ContentPage {
        
        public CubiertasPage(global::NorriRo.Interfaces.INavigationService navigationService, global::NorriRo.Interfaces.IDisplayAlertService displayAlert) {
            this.InitializeComponent();
			this.BindingContext = new global::NorriRo.ViewModels.CubiertasViewModel (navigationService, displayAlert);
        }

		/// <summary>
		/// All three tab web views share this handler, so the sender is whichever view just loaded.
		/// The footer loop always removes index 0 because getElementsByTagName returns a live
		/// collection that shrinks as each footer is removed.
		/// </summary>
		void WebView_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
		{
			(sender as Xamarin.Forms.WebView).Eval("jQuery('#main-header').hide();");
			(sender as Xamarin.Forms.WebView).Eval("jQuery('#top-header').hide();");
			(sender as Xamarin.Forms.WebView).Eval("const footer = document.getElementsByTagName('FOOTER'); while (footer.length > 0) footer[0].remove();");
		}
    }
}
