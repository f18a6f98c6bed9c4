/*
 * Builds the recovery screen from its XAML and binds it to a new view model that gets the
 * navigation and alert services, so the segmented choice, email, button command and spinner run
 * through that view model.
 */
#pragma warning disable 1591

namespace NorriRo.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RecuperarCuentaPage : global::Xamarin.Forms.ContentPage {
        
        public RecuperarCuentaPage(NorriRo.Interfaces.INavigationService navigationService, NorriRo.Interfaces.IDisplayAlertService displayAlert) {
            this.InitializeComponent();
            // Setting the context after InitializeComponent lets every binding declared in the
            // XAML resolve against this view model.
            this.BindingContext = new NorriRo.ViewModels.RecuperarCuentaViewModel(navigationService, displayAlert); ;
        }
    }
}

#pragma warning restore 1591
