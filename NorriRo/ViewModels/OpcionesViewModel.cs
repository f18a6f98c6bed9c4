/*
 * Holds the options screen state and the contact-details editor. OpcionesViewModel gets the member
 * detail in its constructor. When InitializeData is called, it creates the settings,
 * secret-question, contact and password view models, gives each its navigation and alert services,
 * and hands the member detail to the contact editor. The contact editor checks the fields and
 * sends the serialized detail to the server on a background task. On success it broadcasts the
 * returned body through MessagingCenter, and it shows an alert for each outcome. The child view
 * model properties stay null until InitializeData runs.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class InformacionDemograficaViewModel : BaseViewModel
    {
        private InformixMemberDetail _currentPrimaryDetail;
        public InformixMemberDetail CurrentPrimaryDetail
        {
            get => _currentPrimaryDetail;
            set => SetProperty(ref _currentPrimaryDetail, value);
        }

        public ICommand ChangeDemograficInformationCommand
        {
            // A new Command is built each time this property is read, and it calls
            // ChangeDemograficInformation with no parameter.
            get => new Command(ChangeDemograficInformation);
        }


        public InformacionDemograficaViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {

        }

        /// <summary>
        /// Must run before the command executes; otherwise CurrentPrimaryDetail is null, the first
        /// field check throws, and the catch shows the generic error alert.
        /// </summary>
        public void InitializeData(InformixMemberDetail currentMemberDetail)
        {
            CurrentPrimaryDetail = currentMemberDetail;
        }

        /// <summary>
        /// Runs as async void from the command, so the try/catch here is what keeps any exception
        /// from escaping.
        /// </summary>
        public async void ChangeDemograficInformation()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("ChangeDemograficInformation");
                IsBusy = true;
                // A null or empty address1, city, zipcode1 or cellphone stops with the
                // fill-all-fields alert; address2 is not required.
                if (string.IsNullOrEmpty(CurrentPrimaryDetail.address1) ||
                string.IsNullOrEmpty(CurrentPrimaryDetail.city) ||
                string.IsNullOrEmpty(CurrentPrimaryDetail.zipcode1) ||
               string.IsNullOrEmpty(CurrentPrimaryDetail.cellphone))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar todos los campos.", "Ok");
                    return;
                }
                else if(CurrentPrimaryDetail.cellphone.Length < 12 || CurrentPrimaryDetail.cellphone.Contains(" "))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor escribir un número de telefono válido.", "Ok");
                    return;
                }

                // A null address2 becomes an empty string before serialization, so the JSON
                // carries "" instead of null.
                CurrentPrimaryDetail.address2 = CurrentPrimaryDetail.address2 ?? "";
                // The proxy call runs on a thread-pool task so the UI thread stays free; it is
                // named "ChangeDemo" and gets the JSON of the whole detail.
                var result = await System.Threading.Tasks.Task.Run(() => { return Tools.consumeProxy<InformixMemberDetail>("ChangeDemo", Newtonsoft.Json.JsonConvert.SerializeObject(CurrentPrimaryDetail)); });

                // When the call reports failure, the server's message is shown as is and nothing
                // is broadcast.
                if (!result.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", result.message, "Ok");
                    return;
                }

                // Subscribers to "DemoInfo" from this sender type receive the body returned by the
                // server.
                MessagingCenter.Send(this, "DemoInfo", result.body);
                await _displayAlert.DisplayAlertBRARENEX("Exitoso", "La información demográfica fue actualizada exitosamente!", "Ok");
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ChangeDemograficInformation", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears the busy flag on every path, including the early validation returns that
                // never reset it themselves.
                IsBusy = false;
            }
        }
    }
    public class OpcionesViewModel : BaseViewModel
    {

        private InformixMemberDetail _currentPrimaryDetail;
        public InformixMemberDetail CurrentPrimaryDetail
        {
            get => _currentPrimaryDetail;
            set => SetProperty(ref _currentPrimaryDetail, value);
        }

        private ConfiguracionesViewModel _configuracionesViewModel;
        public ConfiguracionesViewModel ConfiguracionesViewModel
        {
            get => _configuracionesViewModel;
            set => SetProperty(ref _configuracionesViewModel, value);
        }

        private CambiarPreguntasSecretasViewModel _preguntasSecretasViewModel;
        public CambiarPreguntasSecretasViewModel PreguntasSecretasViewModel
        {
            get => _preguntasSecretasViewModel;
            set => SetProperty(ref _preguntasSecretasViewModel, value);
        }

        private InformacionDemograficaViewModel _informacionDemograficaViewModel;
        public InformacionDemograficaViewModel InformacionDemograficaViewModel
        {
            get => _informacionDemograficaViewModel;
            set => SetProperty(ref _informacionDemograficaViewModel, value);
        }

        private CambiarContraseñaViewModel _contraseñaViewModel;
        public CambiarContraseñaViewModel ContraseñaViewModel
        {
            get => _contraseñaViewModel;
            set => SetProperty(ref _contraseñaViewModel, value);
        }

        public OpcionesViewModel(INavigationService navigationService, IDisplayAlertService displayAlert, InformixMemberDetail currentMemberDetail) : base(navigationService, displayAlert)
        {
            CurrentPrimaryDetail = currentMemberDetail;
        }

        /// <summary>
        /// The secret-question view model is initialized right after it is created, and the contact
        /// editor gets the detail passed to the constructor.
        /// </summary>
        public void InitializeData()
        {
            AnalyticsHelper.GlobalTrackEvent("InitializeDataOpciones");
            ConfiguracionesViewModel = new ConfiguracionesViewModel(_navigationService, _displayAlert);
            PreguntasSecretasViewModel = new CambiarPreguntasSecretasViewModel(_navigationService, _displayAlert);
            PreguntasSecretasViewModel.InitializeData();
            InformacionDemograficaViewModel = new InformacionDemograficaViewModel(_navigationService, _displayAlert);
            InformacionDemograficaViewModel.InitializeData(CurrentPrimaryDetail);
            ContraseñaViewModel = new CambiarContraseñaViewModel(_navigationService, _displayAlert);
        }


    }
}
