/*
 * Code-behind for the sign-in page that keeps the navigation and alert services it is given and,
 * on appearing, creates the view model from them and awaits its data load.
 */
using System.ComponentModel;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [DesignTimeVisible(false)]
    public partial class InicioPage : ContentPage
    {
        INavigationService _navigationService { get; set; }
        IDisplayAlertService _displayAlert { get; set; }

        public InicioPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            _navigationService = navigationService;
            _displayAlert = displayAlert;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Returning early stops a page that appears again from replacing its bound view model
            // and reloading the data.
            if (BindingContext is InicioViewModel)
                return;

            BindingContext = new InicioViewModel(_navigationService, _displayAlert);
            await (BindingContext as InicioViewModel).InitializeData();
        }
    }
}
