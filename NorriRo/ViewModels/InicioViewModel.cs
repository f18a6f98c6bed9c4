/*
 * Runs the login screen. InitializeData restores a remembered username, fetches promo images, and
 * either opens the promo popup or, if biometric login is enabled, starts BiometricLogin at once.
 * When the popup is shown, closing it through ClosePromoPopup starts the same biometric attempt.
 * loginAccount posts the credentials to the "EntryEmail" proxy and offers biometric login once per
 * device state. It then copies the returned user's identifiers into Globals.Current and navigates
 * to the profile. BiometricLogin checks the fingerprint locally, then calls "EntryFingerprint"
 * with a stored username. Globals.Current is the state all these methods read and write.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Threading;
using NorriRo.Views;

namespace NorriRo.ViewModels
{
    public class InicioViewModel : BaseViewModel
    {
        private string _username;
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// Set once in the constructor and sent as the third field of the password login
        /// parameters.
        /// </summary>
        private string ipaddress { get; set; }

        private bool _isOpenPromo;
        public bool IsOpenPromo
        {
            get { return _isOpenPromo; }
            set { SetProperty(ref _isOpenPromo, value); }
        }

        private bool _isUsernameRemembered;
        public bool IsUsernameRemembered
        {
            get { return _isUsernameRemembered; }
            set { SetProperty(ref _isUsernameRemembered, value); }
        }

        private ObservableCollection<PromoImage> _promoImages;
        public ObservableCollection<PromoImage> PromoImages
        {
            get { return _promoImages; }
            set { SetProperty(ref _promoImages, value); }
        }

        public InicioViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            Title = "Inicio";
            ipaddress = "9.9.9.9";
        }

        /// <summary>
        /// Expression-bodied command properties create a new Command object every time the binding
        /// reads them.
        /// </summary>
        public ICommand DoLoginCommand => new Command(async () => await loginAccount());
        public ICommand GoToRegistryCommand => new Command(async () => await _navigationService.NavigateToRegistro());
        public ICommand GoToRecoverAccountCommand => new Command(async () => await _navigationService.NavigateToRecuperarCuenta());
        public ICommand ClosePromoPopupCommand => new Command(() => ClosePromoPopup());
        /// <summary>
        /// The command parameter is passed straight through to PromoTapped, which expects a
        /// PromoImage.
        /// </summary>
        public ICommand PromoTappedCommand => new Command(async(x) => await PromoTapped(x));

        /// <summary>
        /// Declared async void so a command can call it. Callers cannot await it, and
        /// BiometricLogin catches its own exceptions.
        /// </summary>
        public async void ClosePromoPopup()
        {
            IsOpenPromo = false;

            if (Globals.Current.IsFingerprintSet)
                await BiometricLogin();
        }

        public async Task InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataInicio");
                // The username is copied only when the remember flag is on; otherwise Username and
                // IsUsernameRemembered keep their defaults.
                if (Globals.Current.IsUsernameRemembered)
                {
                    IsUsernameRemembered = Globals.Current.IsUsernameRemembered;
                    Username = Globals.Current.Username;
                }

                IsBusy = true;

                var response = await Task.Run(() => Tools.consumeProxy<PromoImage>("Promo", ""));

                // A failed promo request shows no alert and goes straight to biometric login when
                // that is enabled.
                if (!response.successful)
                {
                    IsBusy = false;
                    if (Globals.Current.IsFingerprintSet)
                        await BiometricLogin();
                    return;
                }

                PromoImages = new ObservableCollection<PromoImage>(response.body);

                // A non-empty list opens the popup and postpones biometric login until
                // ClosePromoPopup. An empty list starts biometric login immediately.
                if (PromoImages != null && PromoImages.Count() > 0)
                    IsOpenPromo = true;
                else if (Globals.Current.IsFingerprintSet)
                    await BiometricLogin();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataInicio", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task loginAccount()
        {
            try
            {
                // Validation runs before IsBusy is raised or any request is made, so a blank field
                // only shows an alert.
                if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar todos los campos.", "Ok");
                    return;
                }

                // The remember choice is stored before the server call, so it is kept even when
                // the login then fails.
                Globals.Current.IsUsernameRemembered = IsUsernameRemembered;

                AnalyticsHelper.GlobalTrackEvent("loginAccount");

                IsBusy = true;
                var parameters = string.Join("<&&>", Username, Password, ipaddress);
                var response = await Task.Run(() => Tools.consumeProxy<User>("EntryEmail", parameters));

                if (!response.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", response.message, "Ok");
                    return;
                }

                // The biometric prompt comes before Globals.Current is updated and before
                // navigation, so the user answers it while still on this screen.
                await BiometricLoginPermission();

                IsBusy = false;

                // First() throws on an empty body, and that exception is handled by the catch
                // block below.
                Globals.Current.UserID = response.body.First().idkey;
                Globals.Current.MemberID = response.body.First().memberid;
                Globals.Current.Email = response.body.First().email;

                // When a different account signs in than the stored one, biometric login is
                // switched off, so a fingerprint never signs into the previous account. Because
                // this runs after BiometricLoginPermission, it can also override the answer just
                // given there.
                if (Globals.Current.Username != null && Globals.Current.Username != response.body.First().username)
                    Globals.Current.IsFingerprintSet = false;

                Globals.Current.Username = response.body.First().username;
                // The password is cleared only after a successful login; after a server error it
                // stays in the field for another try.
                Password = null;

                await _navigationService.NavigateToProfile(response.body.First());
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("loginAccount", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task BiometricLoginPermission()
        {
            try
            {
                var isDeviceFingerprintEnabled = await CrossFingerprint.Current.IsAvailableAsync(true);
                var isFingerprintEnrolled = await CrossFingerprint.Current.GetAvailabilityAsync();
                var fingerprintType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

                // The prompt appears only when the device reports biometrics available and
                // enrolled, and only if the user has not been asked before.
                if (isDeviceFingerprintEnabled && !Globals.Current.WasUserAskedBiometrics && isFingerprintEnrolled == FingerprintAvailability.Available)
                {
                    // The asked flag is set before the dialog is shown, so even if the dialog
                    // throws the user is not asked again.
                    Globals.Current.WasUserAskedBiometrics = true;
                    var response = await _displayAlert.DisplayAlertBRARENEX("Autenticación Biométrica", "¿Desea utilizar autenticación biométrica para acceder su cuenta?", "Si", "No");
                    Globals.Current.IsFingerprintSet = response;
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("BiometricLoginPermission", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs only when biometric login is enabled. A successful local fingerprint check is the
        /// only gate before the server call, which sends the username and a fixed address field but
        /// no password.
        /// </summary>
        public async Task BiometricLogin()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("BiometricLogin");

                var isDeviceFingerprintEnabled = await CrossFingerprint.Current.IsAvailableAsync(true);
                var isFingerprintEnrolled = await CrossFingerprint.Current.GetAvailabilityAsync();

                if (isDeviceFingerprintEnabled && Globals.Current.IsFingerprintSet && isFingerprintEnrolled == FingerprintAvailability.Available)
                {
                    // The username comes from the "Username" preference and replaces whatever is
                    // in the bound field.
                    Username = Preferences.Get("Username", null);
                    var response = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Autenticación Biométrica", "Esta aplicación necesita acceso para poder utilizar autenticación biométrica!"), new CancellationToken());
                    // A failed or cancelled fingerprint check skips the server call and only
                    // resets IsBusy.
                    if (response.Authenticated)
                    {
                        IsBusy = true;

                        var serviceResponse = await Task.Run(() => Tools.consumeProxy<User>("EntryFingerprint", Username + "<&&>0.0.0.0"));
                        if (!serviceResponse.successful)
                        {
                            IsBusy = false;
                            await _displayAlert.DisplayAlertBRARENEX("Error", serviceResponse.message, "Ok");
                            return;
                        }

                        // These assignments mirror loginAccount, except that Username is also
                        // taken from the server response.
                        Globals.Current.UserID = serviceResponse.body.First().idkey;
                        Globals.Current.MemberID = serviceResponse.body.First().memberid;
                        Globals.Current.Username = serviceResponse.body.First().username;
                        Globals.Current.Email = serviceResponse.body.First().email;

                        await _navigationService.NavigateToProfile(serviceResponse.body.First());
                    }
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("BiometricLogin", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task PromoTapped(object parameter)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("PromoTapped");
                // The link is opened only when it is non-blank and Launcher.CanOpenAsync accepts
                // it; otherwise the tap does nothing.
                var tappedImage = parameter as PromoImage;
                if (!string.IsNullOrWhiteSpace(tappedImage.linkinfo))
                {
                    if (await Launcher.CanOpenAsync(tappedImage.linkinfo))
                    {
                        await Launcher.OpenAsync(tappedImage.linkinfo);
                    }
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("PromoTapped", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
