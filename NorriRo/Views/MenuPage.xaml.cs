/*
 * Builds the side menu page by loading its XAML layout and then binding it to a MenuViewModel that
 * receives the injected navigation and alert services.
 */
using System.ComponentModel;
using Telerik.XamarinForms.DataControls;
using NorriRo.Interfaces;
using NorriRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [DesignTimeVisible(false)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            // Bindings that set their Source to Globals.Current, such as the member's name, read
            // from that object instead of this view model.
            BindingContext = new MenuViewModel(navigationService, displayAlert);
        }
    }
}
