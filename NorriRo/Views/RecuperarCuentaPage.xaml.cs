/*
 * Builds the recovery screen from its XAML and binds it to a new view model that gets the
 * navigation and alert services, so the segmented choice, email, button command and spinner run
 * through that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecuperarCuentaPage : ContentPage
    {
        public RecuperarCuentaPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            // Setting the context after InitializeComponent lets every binding declared in the
            // XAML resolve against this view model.
            BindingContext = new RecuperarCuentaViewModel(navigationService, displayAlert);
        }
    }
}
