/*
 * Binds the news page to a NoticiasViewModel built from the injected navigation and alert
 * services, then asks that view model to load its data whenever the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticiasPage : ContentPage
    {
        public NoticiasPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();

            BindingContext = new NoticiasViewModel(navigationService, displayAlert);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if(BindingContext != null)
            {
                // OnAppearing is async void, so this await hands control back to the caller and
                // the page renders while the data is still loading.
                await (BindingContext as NoticiasViewModel).InitializeData();
            }
        }
    }
}
