/*
 * Gives the directory page a DirectorioViewModel built from the injected navigation and alert
 * services, and has it load its data each time the page appears; the XAML bindings send picker,
 * search and tap input to that view model.
 */
using System;
using NorriRo.Interfaces;
using NorriRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectorioPage : ContentPage
    {
        public DirectorioPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            BindingContext = new DirectorioViewModel(navigationService, displayAlert);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so InitializeData is called again whenever the page
            // comes back into view, not only on first display.
            if (BindingContext != null)
                await (BindingContext as DirectorioViewModel).InitializeData();
        }
    }
}
