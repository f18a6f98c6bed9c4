/*
 * Sets up the options page: the constructor wraps the injected services and member detail in one
 * OpcionesViewModel, whose child view models the four XAML tabs bind to. OnAppearing then asks
 * that view model to reload its data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpcionesPage : ContentPage
    {
        public OpcionesPage(INavigationService navigationService, IDisplayAlertService displayAlertService, InformixMemberDetail CurrentMemberDetail)
        {
            InitializeComponent();

            this.BindingContext = new OpcionesViewModel(navigationService,displayAlertService, CurrentMemberDetail);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, not just the first.
            if(this.BindingContext!=null)
                (this.BindingContext as OpcionesViewModel).InitializeData();
        }
    }
}
