/*
 * Creates the page's view model from the injected navigation and alert services and sets it as the
 * binding context. Each time the page appears, it awaits that view model's data load to fill the
 * bound list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using System;

using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProvFavoritosPage : ContentPage
    {
        public ProvFavoritosPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();
            BindingContext = new ProvFavoritosViewModel(navigationService, displayAlert);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // If the binding context has been replaced by another type, no data is loaded.
            if (BindingContext is NorriRo.ViewModels.ProvFavoritosViewModel viewModel)
            {
                await viewModel.InitializeData();
            }

        }
    }
}
