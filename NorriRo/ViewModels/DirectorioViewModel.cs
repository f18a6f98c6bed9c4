/*
 * Drives the provider directory screen. It loads the specialty choices, runs searches from the
 * chosen specialty, town and optional name, and marks which results the signed-in member has saved
 * as favourites. Every server call goes through Tools.consumeProxy on a background task, and its
 * successful flag decides between showing an alert and updating the bound collections.
 * FavoriteProviders is the shared state: LoadFavoriteProviders and SearchProviders both compare it
 * with ProvidersList to set each provider's isfavorite, and a favourite tap sends an insert or
 * delete and then reloads it. IsBusy is set while work runs and cleared in each handler's finally
 * block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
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
    public class DirectorioViewModel : BaseViewModel
    {
        #region Public Properties
        private ObservableCollection<SpecialtyClass> _specialtiesList;
        public ObservableCollection<SpecialtyClass> SpecialtiesList
        {
            get => _specialtiesList;
            set => SetProperty(ref _specialtiesList, value);
        }

        /// <summary>
        /// Results of the last successful search. Every successful search replaces it with a new
        /// collection, even an empty one.
        /// </summary>
        private ObservableCollection<Provider> _providersList;
        public ObservableCollection<Provider> ProvidersList
        {
            get => _providersList;
            set => SetProperty(ref _providersList, value);
        }

        /// <summary>
        /// The signed-in member's saved favourites as the server returned them. It stays null until
        /// LoadFavoriteProviders succeeds, and both the search and the load compare it against
        /// ProvidersList.
        /// </summary>
        private ObservableCollection<FavoriteProvider> _favoriteProviders;
        public ObservableCollection<FavoriteProvider> FavoriteProviders
        {
            get => _favoriteProviders;
            set => SetProperty(ref _favoriteProviders, value);
        }

        /// <summary>
        /// Set true only after a search returns at least one provider; nothing in this class sets
        /// it back to false.
        /// </summary>
        private bool _showProvidersList;
        public bool ShowProvidersList
        {
            get => _showProvidersList;
            set => SetProperty(ref _showProvidersList, value);
        }

        /// <summary>
        /// Must be non-null before a search can run; its id becomes the first field of the search
        /// parameters.
        /// </summary>
        private SpecialtyClass _selectedSpecialty;
        public SpecialtyClass SelectedSpecialty
        {
            get => _selectedSpecialty;
            set => SetProperty(ref _selectedSpecialty, value);
        }

        /// <summary>
        /// Town chosen for the search; it is required and is sent as the third field.
        /// </summary>
        private string _selectedCity;
        public string SelectedCity
        {
            get => _selectedCity;
            set => SetProperty(ref _selectedCity, value);
        }

        /// <summary>
        /// Optional name filter. It is trimmed before sending, and null is sent as an empty field.
        /// </summary>
        private string _providerName;
        public string ProviderName
        {
            get => _providerName;
            set => SetProperty(ref _providerName, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the services that the alert and navigation calls below depend on.
        /// </summary>
        public DirectorioViewModel(INavigationService navigationService, IDisplayAlertService displayAlert)
            : base(navigationService, displayAlert)
        {
            _navigationService = navigationService;
            _displayAlert = displayAlert;
        }
        #endregion

        #region Commands
        /// <summary>
        /// The view passes the tapped item as the command parameter, and the handler receives it as
        /// an object and casts it to Provider.
        /// </summary>
        public ICommand FavoriteProviderTappedCommand => new Command(x => FavoriteProviderTapped(x));
        public ICommand SearchProvidersCommand => new Command(SearchProviders);
        public ICommand PhoneTappedCommand => new Command(PhoneTapped);
        public ICommand LocationTappedCommand => new Command(LocationTapped);
        public ICommand FavoritosTappedCommand => new Command(async () => await NavigateToProveedoresFavoritos());
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads the specialties only while the list is empty, so returning to the screen does not
        /// fetch them again. Favourites, by contrast, are reloaded on every call while a member is
        /// signed in.
        /// </summary>
        public async Task InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataDirectorio");
                IsBusy = true;

                if (SpecialtiesList == null || SpecialtiesList.Count <= 0)
                {
                    // The server call runs on a thread-pool task so the UI thread stays free; it
                    // is made with an empty parameter string.
                    var specialtyProvider = await Task.Run(() => Tools.consumeProxy<SpecialtyClass>("getProvJSON", ""));
                    if (!specialtyProvider.successful)
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    }
                    else
                    {
                        SpecialtiesList = new ObservableCollection<SpecialtyClass>(specialtyProvider.body);
                        SpecialtiesList.Insert(0, new SpecialtyClass { id = "TODOS", name = "TODOS" });
                    }
                }

                // A member counts as signed in only when the flag is set and UserID is non-zero.
                // The same test guards every favourite action in this class.
                if (Globals.Current.IsUserLoggedIn && Globals.Current.UserID != 0)
                {
                    await LoadFavoriteProviders();
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataDirectorio", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task NavigateToProveedoresFavoritos()
        {
            AnalyticsHelper.GlobalTrackEvent("NavigateToProveedoresFavoritos");
            // Signed-out members get an alert instead of navigation.
            if (!Globals.Current.IsUserLoggedIn || Globals.Current.UserID == 0)
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Favor acceder a su cuenta para poder ver sus proveedores favoritos.", "Ok");
                return;
            }
            await _navigationService.NavigateToProveedoresFavoritos();
        }

        /// <summary>
        /// Fetches the member's favourites by user id. When search results already exist, it
        /// recomputes every result's isfavorite from them. Its finally clears IsBusy, which also
        /// ends the busy state of any caller that awaits it.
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

                // Replaces the collection rather than merging into it, so entries added or removed
                // locally give way to the server's list.
                FavoriteProviders = new ObservableCollection<FavoriteProvider>(result.body);

                // The flags are recomputed whenever the search has results, so an emptied
                // favourites list clears them.
                if (ProvidersList != null && ProvidersList.Count > 0 && FavoriteProviders != null)
                {
                    foreach (var provider in ProvidersList)
                    {
                        // A result counts as a favourite only when both its npi and its
                        // fullAddress match one saved entry. For example, the same npi at a second
                        // office address stays unmarked.
                        if (FavoriteProviders.Any(x => x.provRecNumber == provider.npi && x.provAddress == provider.fullAddress))
                        {
                            provider.isfavorite = true;
                        }
                        else
                        {
                            provider.isfavorite = false;
                        }
                    }
                }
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
        /// Sends the favourite serialised as JSON. On success it appends the favourite locally, when
        /// the list has loaded, so the list includes it before the caller's reload.
        /// </summary>
        private async Task InsertFavoriteProvider(FavoriteProvider favoriteProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InsertFavoriteProvider");
                var result = await Task.Run(() => Tools.consumeProxy<FavoriteProvider>("InsProv", Newtonsoft.Json.JsonConvert.SerializeObject(favoriteProvider)));
                if (!result.successful)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error guardando el proveedor como favorito.", "Ok");
                    return;
                }

                await _displayAlert.DisplayAlertBRARENEX("", "El proveedor fue guardado como favorito!", "Ok");
                FavoriteProviders?.Add(favoriteProvider);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InsertFavoriteProvider", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends the delete request with the same JSON shape. On success it removes the first local
        /// entry whose provRecNumber matches, whatever that entry's address.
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
        /// Toggles a search result's favourite state. It builds a FavoriteProvider from the tapped
        /// Provider, deletes or inserts it according to the current isfavorite, sets the flag from
        /// the local favourites, and then reloads favourites. It is async void to serve as a
        /// command target, so failures are caught here instead of reaching a caller.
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
                var provider = selectedProvider as Provider;
                // provPhone keeps digits only, so (787) 555-0100 becomes 7875550100. showit is
                // true when adding and false when removing, and idkey is 0 on every request.
                var favoriteProvider = new FavoriteProvider
                {
                    idkey = 0,
                    provAddress = provider.fullAddress,
                    provName = provider.provider_name,
                    provPhone = Regex.Replace(provider.office_phone1, "[^0-9]", ""),
                    provRecNumber = provider.npi,
                    showit = !provider.isfavorite,
                    userId = Globals.Current.UserID
                };
                if (provider.isfavorite)
                {
                    await DeleteFavoriteProvider(favoriteProvider);
                }
                else
                {
                    await InsertFavoriteProvider(favoriteProvider);
                }
                // The flag follows the local list, which changes only when the server succeeded;
                // the reload that follows recomputes flags from the server list.
                provider.isfavorite = FavoriteProviders?.Any(x => x.provRecNumber == provider.npi && x.provAddress == provider.fullAddress) == true;
                await LoadFavoriteProviders();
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
        /// Checks the pickers, queries providers and marks favourites among the results. The
        /// results become visible only when at least one provider is found.
        /// </summary>
        public async void SearchProviders()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("SearchProviders");
                if (SelectedSpecialty == null || SelectedCity == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor de llenar la especialidad y el pueblo/estado.", "Ok");
                    return;
                }
                IsBusy = true;

                // Fields are joined with <&&> in a fixed order: specialty id, trimmed name, town,
                // then a fixed region. For example, id S1, name " Ana " and town Ponce give
                // S1<&&>Ana<&&>Ponce<&&>PUERTO RICO. With no name the second field is empty:
                // S1<&&><&&>Ponce<&&>PUERTO RICO.
                string parameters = string.Join("<&&>", SelectedSpecialty.id, ProviderName?.Trim() ?? "", SelectedCity, "PUERTO RICO");
                WebServiceResponse<Provider> providersInfo = await Task.Run(() => Tools.consumeProxy<Provider>("getProvInfoByNameRESTJSON", parameters));
                if (!providersInfo.successful)
                {
                    IsBusy = false;
                    // On failure the message from the response is shown as it arrived.
                    await _displayAlert.DisplayAlertBRARENEX("Error", providersInfo.message, "Ok");
                    return;
                }

                ProvidersList = new ObservableCollection<Provider>(providersInfo.body);

                // An empty result still replaces ProvidersList, and ShowProvidersList keeps its
                // previous value.
                if (ProvidersList.Count <= 0)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Mensaje del Sistema", "No se encontró data con los parámetros seleccionados.", "Ok");
                    return;
                }

                // Uses the favourites loaded earlier instead of fetching them again, with the same
                // npi-and-address match as LoadFavoriteProviders.
                if (Globals.Current.IsUserLoggedIn && Globals.Current.UserID != 0 && ProvidersList != null && ProvidersList.Count > 0 && FavoriteProviders != null && FavoriteProviders.Count > 0)
                {
                    foreach (var provider in ProvidersList)
                    {
                        if (FavoriteProviders.Any(x => x.provRecNumber == provider.npi && x.provAddress == provider.fullAddress))
                        {
                            provider.isfavorite = true;
                        }
                        else
                        {
                            provider.isfavorite = false;
                        }
                    }
                }

                ShowProvidersList = true;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("SearchProviders", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the dialer with office_phone1 as it appears in the directory data, after first
        /// checking that the device can open the tel: URI.
        /// </summary>
        public async void PhoneTapped(object selectedProvider)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("PhoneTappedDirectorio");
                var provider = selectedProvider as Provider;
                if (provider == null || !await Launcher.CanOpenAsync($"tel:{provider.office_phone1}"))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error marcando el número de telefono.", "Ok");
                    return;
                }
                await Launcher.OpenAsync($"tel:{provider.office_phone1}");
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("PhoneTappedDirectorio", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Geocodes the provider's full address with Xamarin.Essentials and opens the first match
        /// in the device's map app. A failure, including an address with no match, ends in an
        /// alert.
        /// </summary>
        public async void LocationTapped(object selectedProvider)
        {
            try
            {
                IsBusy = true;
                var provider = selectedProvider as Provider;
                var locations = await Task.Run(() => Geocoding.GetLocationsAsync(provider.fullAddress));
                if (provider == null || locations == null || locations.Count() == 0)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error buscando la direccion.", "Ok");
                    return;
                }
                await Map.OpenAsync(locations.First());
            }
            catch (Exception)
            {
                // Errors here are shown with a fixed message and are not sent to analytics.
                await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la dirección.", "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
