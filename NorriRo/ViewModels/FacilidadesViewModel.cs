/*
 * Loads map locations for three categories (OFIC, HOSP, CLIC) from the "coordJSON" proxy and
 * exposes each as a bindable collection of MapLocation. initializeData must run before
 * LocationSelected, because LocationSelected searches those collections. When a pin is tapped,
 * LocationSelected asks the user to navigate or call. It then finds the matching entry by
 * comparing trimmed descriptions with the trimmed pin label, and opens the maps app or the phone
 * dialer. IsBusy is shared with the base view model; it is raised while loading and reset in every
 * finally block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class FacilidadesViewModel : BaseViewModel
    {
        /// <summary>
        /// Each member's name equals the category code sent to the proxy, and LocationSelected uses
        /// the member to choose which collection to search.
        /// </summary>
        public enum FacilidadesTypeEnum {
            OFIC,
            HOSP,
            CLIC
        }

        /// <summary>
        /// Each collection is replaced as a whole rather than edited in place, so SetProperty
        /// raises a change notification and bound map views rebind to the new list.
        /// </summary>
        private ObservableCollection<MapLocation> _locationOffices;
        public ObservableCollection<MapLocation> LocationOffices
        {
            get { return _locationOffices; }
            set { SetProperty(ref _locationOffices, value); }
        }

        private ObservableCollection<MapLocation> _locationClinics;
        public ObservableCollection<MapLocation> LocationClinics
        {
            get { return _locationClinics; }
            set { SetProperty(ref _locationClinics, value); }
        }

        private ObservableCollection<MapLocation> _locationHospitals;
        public ObservableCollection<MapLocation> LocationHospitals
        {
            get { return _locationHospitals; }
            set { SetProperty(ref _locationHospitals, value); }
        }

        /// <summary>
        /// All three collections start empty, so bindings never see null before initializeData
        /// finishes.
        /// </summary>
        public FacilidadesViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            LocationOffices = new ObservableCollection<MapLocation>();
            LocationClinics = new ObservableCollection<MapLocation>();
            LocationHospitals = new ObservableCollection<MapLocation>();
        }

        public async Task initializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("initializeDataFacilidades");
                IsBusy = true;

                // The three calls are awaited one after another, so total load time is the sum of
                // all three requests.
                var responseOffices = await Task.Run(() => Tools.consumeProxy<Office>("coordJSON", "OFIC"));
                var responseHospitals = await Task.Run(() => Tools.consumeProxy<Office>("coordJSON", "HOSP"));
                var responseClinic = await Task.Run(() => Tools.consumeProxy<Office>("coordJSON", "CLIC"));

                // Loading is all-or-nothing: if any one of the three requests fails, none of the
                // collections is replaced and they keep their earlier contents, which are empty on
                // first load.
                if (!responseOffices.successful || !responseHospitals.successful || !responseClinic.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    return;
                }

                // Entries whose coord is null, empty or whitespace are dropped before conversion;
                // for example, 10 offices with 2 blank coords produce 8 pins.
                LocationOffices = new ObservableCollection<MapLocation>(responseOffices.body.Where(y => !string.IsNullOrWhiteSpace(y.coord)).Select (x => new MapLocation(x)));
                LocationHospitals = new ObservableCollection<MapLocation>(responseHospitals.body.Where(y => !string.IsNullOrWhiteSpace(y.coord)).Select(x => new MapLocation(x)));
                LocationClinics = new ObservableCollection<MapLocation>(responseClinic.body.Where(y => !string.IsNullOrWhiteSpace(y.coord)).Select(x => new MapLocation(x)));

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while building a MapLocation, is logged and
                // replaced by a generic alert, leaving the collections unchanged.
                AnalyticsHelper.GlobalTrackError("initializeDataFacilidades", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The sender is expected to be a Pin, and the action sheet is shown before the lookup, so
        /// the user picks an action before the pin is matched to an entry.
        /// </summary>
        public async Task LocationSelected(object sender, FacilidadesTypeEnum type)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("LocationSelectedFacilidades");
                var action = await Application.Current.MainPage.DisplayActionSheet("¿Navegar o Llamar?", "Cancelar", null, "Navegar", "Llamar");
                var selectedPin = sender as Pin;
                MapLocation mapLocationSelected = null;

                switch (type)
                {
                    case FacilidadesTypeEnum.HOSP:
                        // Both sides are trimmed, so " Clinic A " matches "Clinic A". If several
                        // entries share a description, FirstOrDefault returns the first one.
                        mapLocationSelected = _locationHospitals.Where(x => x.Description.Trim() == selectedPin.Label.Trim()).FirstOrDefault();
                        break;

                    case FacilidadesTypeEnum.OFIC:
                        mapLocationSelected = _locationOffices.Where(x => x.Description.Trim() == selectedPin.Label.Trim()).FirstOrDefault();
                        break;

                    case FacilidadesTypeEnum.CLIC:
                        mapLocationSelected = _locationClinics.Where(x => x.Description.Trim() == selectedPin.Label.Trim()).FirstOrDefault();
                        break;

                    default:
                        break;
                }

                // This check runs whatever action was picked, so an unmatched pin shows the error
                // alert even after the user chooses to cancel.
                if (mapLocationSelected == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data!", "Ok");
                    return;
                }

                // Any choice other than the two action labels, such as the cancel button, matches
                // neither branch, so nothing is opened.
                if (action == "Navegar")
                    await Xamarin.Essentials.Map.OpenAsync(new Location(mapLocationSelected.Position.Latitude, mapLocationSelected.Position.Longitude));
                else if (action == "Llamar")
                    await Launcher.OpenAsync("tel:" + mapLocationSelected.Phone);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("LocationSelectedFacilidades", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
