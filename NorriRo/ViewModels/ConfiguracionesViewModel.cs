/*
 * Settings screen for fingerprint login and the account e-mail. BiometricLogin runs when the
 * switch is turned on. It requires both device availability checks, then authenticates, and
 * records the outcome in Globals.Current.IsFingerprintSet. ChangeEmail validates the edited
 * address and sends it with the user id to the proxy's "ChangeEmail" operation on a worker thread.
 * It copies the address into Globals only when the reply succeeds.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace NorriRo.ViewModels
{
    public class ConfiguracionesViewModel : BaseViewModel
    {
        #region Internal Properties

        private string _email;

        #endregion

        #region Public Properties

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetProperty(ref _email, value, nameof(Email));
            }
        }

        /// <summary>
        /// Expects a bool parameter carrying the switch's new state.
        /// </summary>
        public ICommand BiometricLoginToggled => new Command(BiometricLogin);

        public ICommand ChangeEmailCommand => new Command(ChangeEmail);

        #endregion

        public ConfiguracionesViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            // Seeded from Globals so ChangeEmail can detect an unchanged address.
            this.Email = Globals.Current.Email;
        }

        /// <summary>
        /// Acts only when args is true; turning the switch off leaves IsFingerprintSet as it was. A
        /// non-bool argument throws on the cast and lands in the catch.
        /// </summary>
        private async void BiometricLogin(object args)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("BiometricLoginConfiguraciones");
                if ((bool)args)
                {
                    // obtener la disponibilidad del fingerprint
                    bool isDeviceFingerprintEnabled = await CrossFingerprint.Current.IsAvailableAsync(true);
                    FingerprintAvailability availability = await CrossFingerprint.Current.GetAvailabilityAsync();

                    // Both the availability flag and the Available status must hold; otherwise the
                    // alert shows and the flag is cleared.
                    if (isDeviceFingerprintEnabled && availability == FingerprintAvailability.Available)
                    {
                        // autenticar
                        var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Autenticación Biométrica",
                                                                                                                             $"Esta aplicación necesita acceso para poder utilizar autenticación biométrica!"));
                        // The flag follows this one attempt, so a cancelled or failed scan sets it
                        // to false.
                        if (result.Authenticated)
                        {
                            Globals.Current.IsFingerprintSet = true;
                        }
                        else
                        {
                            Globals.Current.IsFingerprintSet = false;
                        }
                    }
                    else
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Error", "El dispositivo no permite habilitar autenticación biométrica.", "Ok");
                        Globals.Current.IsFingerprintSet = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("BiometricLoginConfiguraciones", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ChangeEmail()
        {
            try
            {
                // The unchanged check runs first. If the stored e-mail and the field are both
                // null, the user sees the "change" message rather than the "fill in" one.
                if (Email == Globals.Current.Email)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor cambiar el correo electrónico.", "Ok");
                    return;
                }
                if (string.IsNullOrWhiteSpace(Email))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar el campo de correo electrónico.", "Ok");
                    return;
                }
                // DataAnnotations' EmailAddressAttribute decides the format; a rejected address
                // never reaches the service.
                if (!new EmailAddressAttribute().IsValid(Email))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor escribir un correo electrónico válido.", "Ok");
                    return;
                }

                AnalyticsHelper.GlobalTrackEvent("ChangeEmail");
                IsBusy = true;

                // This request is keyed by UserID, while the other settings screens send Username.
                string param = $"{Globals.Current.UserID}<&&>{Email}";
                WebServiceResponse<User> response = await Task.Run(() => Tools.consumeProxy<User>("ChangeEmail", param));

                if (!response.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", response.message, "Ok");
                    return;
                }

                // Globals is updated only after success, so the next unchanged check compares
                // against the new address.
                Globals.Current.Email = Email;
                await _displayAlert.DisplayAlertBRARENEX("Correo Electrónico", "El correo electrónico fue cambiado exitosamente.", "Ok");
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ChangeEmail", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy on every exit, including the validation returns.
                IsBusy = false;
            }
        }
    }
}
