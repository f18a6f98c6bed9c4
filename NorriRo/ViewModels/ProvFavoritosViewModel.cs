/*
 * Backs the saved-favourites screen. It fetches the signed-in member's favourites by user id and
 * lets the member remove one, call it or open its address on a map. FavoriteProviders is the only
 * state: InitializeData fills it, and a removal tap sends the delete request and then takes the
 * tapped entry out of the collection. Each command receives the tapped FavoriteProvider as its
 * parameter, so calling and mapping use the stored provPhone and provAddress rather than a
 * directory Provider.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class ProvFavoritosViewModel : BaseViewModel
    {
        #region Public Properties
        /// <summary>
        /// Bound list of saved favourites. Each load replaces it whole, and removals shrink it in
        /// place.
        /// </summary>
        private ObservableCollection<FavoriteProvider> _favoriteProviders;
        public ObservableCollection<FavoriteProvider> FavoriteProviders
        {
            get => _favoriteProviders;
            set => SetProperty(ref _favoriteProviders, value);
        }
        #endregion

        #region Constructor
        public ProvFavoritosViewModel(INavigationService navigationService, IDisplayAlertService displayAlert)
            : base(navigationService, displayAlert)
        {
        }
        #endregion

        #region Commands
        /// <summary>
        /// Tapped items arrive as the command parameter and are cast to FavoriteProvider in the
        /// handlers.
        /// </summary>
        public ICommand FavoriteProviderTappedCommand => new Command(x => FavoriteProviderTapped(x));
        public ICommand PhoneTappedCommand => new Command(PhoneTapped);
        public ICommand LocationTappedCommand => new Command(LocationTapped);
        #endregion

        #region Public Methods
        /// <summary>
        /// Needs no try block of its own, because LoadFavoriteProviders catches its exceptions and
        /// clears IsBusy in its finally.
        /// </summary>
        public async Task InitializeData()
        {
            AnalyticsHelper.GlobalTrackEvent("InitializeDataProvFavoritos");
            IsBusy = true;
            await LoadFavoriteProviders();
            IsBusy = false;
        }

        /// <summary>
        /// Replaces FavoriteProviders with the server's list for the current UserID. On failure the
        /// old collection is kept and an alert is shown.
        /// </summary>
        private async Task LoadFavoriteProviders()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("LoadFavoriteProviders");

                // Call web service to retrieve favorite providers        
                var result = await Task.Run(() => Tools.consumeProxy<FavoriteProvider>("FavProv", Globals.Current.UserID.ToString()));
                if (!result.successful)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data de los proveedores favoritos", "Ok");
                    return;
                }

                FavoriteProviders = new ObservableCollection<FavoriteProvider>(result.body);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("LoadFavoriteProviders", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends the favourite as JSON; a tapped entry has showit set to false by this point. On
        /// success the first local entry with the same provRecNumber is removed.
        /// </summary>
        private async Task DeleteFavoriteProvider(FavoriteProvider favoriteProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("DeleteFavoriteProvider");
                var result = await Task.Run(() => Tools.consumeProxy<FavoriteProvider>("DelProv", Newtonsoft.Json.JsonConvert.SerializeObject(favoriteProvider)));
                if (!result.successful)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error eliminando el proveedor como favorito.", "Ok");
                    return;
                }

                await _displayAlert.DisplayAlertBRARENEX("", "El proveedor fue eliminado como favorito!", "Ok");
                FavoriteProviders.RemoveAt(FavoriteProviders.IndexOf(FavoriteProviders.Where(x => x.provRecNumber == favoriteProvider.provRecNumber).First()));
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("DeleteFavoriteProvider", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes a favourite after the same sign-in check the directory screen uses. showit is
        /// cleared on the tapped object before it is serialised, then the delete runs, which takes
        /// the entry out of the list once the server confirms it.
        /// </summary>
        public async void FavoriteProviderTapped(object selectedProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("FavoriteProviderTapped");
                if (!Globals.Current.IsUserLoggedIn || Globals.Current.UserID == 0)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor acceder a su cuenta para seleccionar proveedores como favoritos.", "Ok");
                    return;
                }

                IsBusy = true;
                var favoriteProvider = selectedProvider as FavoriteProvider;
                favoriteProvider.showit = false;
                await DeleteFavoriteProvider(favoriteProvider);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("FavoriteProviderTapped", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Dials provPhone, which the directory screen saves as digits only (for example
        /// 7875550100), after checking that the device can open the tel: URI.
        /// </summary>
        public async void PhoneTapped(object selectedProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("PhoneTappedFavProviders");
                var provider = selectedProvider as FavoriteProvider;
                if (provider == null || !await Launcher.CanOpenAsync($"tel:{provider.provPhone}"))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error marcando el número de telefono.", "Ok");
                    return;
                }
                await Launcher.OpenAsync($"tel:{provider.provPhone}");
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("PhoneTappedFavProviders", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Geocodes the saved address and opens the first result in the map app. An address with no
        /// match shows an alert.
        /// </summary>
        public async void LocationTapped(object selectedProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("LocationTappedFavProviders");
                var provider = selectedProvider as FavoriteProvider;
                var locations = await Geocoding.GetLocationsAsync(provider.provAddress);
                if (provider == null || locations == null || locations.Count() == 0)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error buscando la direccion.", "Ok");
                    return;
                }
                await Map.OpenAsync(locations.First());
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("LocationTappedFavProviders", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

    }
}
