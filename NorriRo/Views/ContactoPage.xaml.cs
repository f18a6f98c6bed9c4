/*
 * Code-behind for the contact page: it stores the services passed to its constructor and, on first
 * appearance, builds a ContactoViewModel from them as the binding context and awaits its data
 * load.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactoPage : ContentPage
    {
        private INavigationService _navigationService { get; set; }
        private IDisplayAlertService _displayAlert { get; set; }

        public ContactoPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            _navigationService = navigationService;
            _displayAlert = displayAlert;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Later appearances return here, so the existing view model and entered form data are
            // kept and InitializeData runs only once.
            if (BindingContext is ContactoViewModel)
                return;

            BindingContext = new ContactoViewModel(_navigationService, _displayAlert);
            await ((ContactoViewModel)BindingContext).InitializeData();

        }
    }
}
