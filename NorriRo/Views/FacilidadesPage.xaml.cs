/*
 * Builds and loads the view model behind the map tabs for offices, hospitals and clinics when the
 * page appears, but only if there is no view model yet or all three location collections are
 * empty, so returning to a filled page does not reload it.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilidadesPage : ContentPage
    {

        #region Parameters

        private INavigationService _navigationService { get; set; }

        private IDisplayAlertService _displayAlert { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The services are kept only to pass into each new view model.
        /// </summary>
        public FacilidadesPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            _navigationService = navigationService;
            _displayAlert = displayAlert;

            InitializeComponent();

        }

        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = BindingContext as FacilidadesViewModel;

            // Because && binds tighter than ||, the three empty checks count as one condition.
            if (viewModel == null || viewModel.LocationClinics.Count() == 0 && viewModel.LocationOffices.Count() == 0  && viewModel.LocationHospitals.Count() == 0)
            {
                BindingContext = new FacilidadesViewModel(_navigationService, _displayAlert);

                viewModel = BindingContext as FacilidadesViewModel;

                await viewModel.initializeData();
            }
        }
    }
}
