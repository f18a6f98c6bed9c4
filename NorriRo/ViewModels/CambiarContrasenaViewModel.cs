/*
 * Changes the signed-in user's password. ChangePassword validates the three bound fields in a
 * fixed order, and the first failure shows an alert and stops. Only then does it send the
 * username, old password and confirmation to the proxy's "ChangePswd" operation on a worker
 * thread. On success it clears the fields; a failed reply shows the server's own message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class CambiarContraseñaViewModel : BaseViewModel
    {
        #region Internal Properties

        private string _oldPassword;
        private string _newPassword;
        private string _confirmPassword;

        #endregion

        #region Public Properties

        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                SetProperty(ref _oldPassword, value, nameof(OldPassword));
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                SetProperty(ref _newPassword, value, nameof(NewPassword));
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                SetProperty(ref _confirmPassword, value, nameof(ConfirmPassword));
            }
        }

        /// <summary>
        /// The expression body creates a new Command on every read.
        /// </summary>
        public ICommand ChangePasswordCommand => new Command(ChangePassword);

        #endregion

        public CambiarContraseñaViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
        }

        public async void ChangePassword()
        {
            try
            {
                IsBusy = true;
                AnalyticsHelper.GlobalTrackEvent("ChangePassword");
                // Whitespace-only input counts as empty.
                if (string.IsNullOrWhiteSpace(OldPassword) || string.IsNullOrWhiteSpace(NewPassword) || string.IsNullOrWhiteSpace(ConfirmPassword))
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar todos los campos.", "Ok");
                    return;
                }
                // The rules run in order and report only the first failure. For example,
                // "abcdefgh" passes length but fails the digit rule, and "abcdefg1" passes digit
                // and lowercase but fails uppercase.
                if (NewPassword.Length < 8)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe ser de por lo menos ocho caracteres.", "Ok");
                    return;
                }
                // char.IsDigit, IsLower and IsUpper use Unicode categories, so letters like "ñ"
                // count as lowercase.
                if (!NewPassword.Any(char.IsDigit))
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener un digito.", "Ok");
                    return;
                }
                if (!NewPassword.Any(char.IsLower))
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener una letra minúscula.", "Ok");
                    return;
                }
                if (!NewPassword.Any(char.IsUpper))
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener una letra mayúscula.", "Ok");
                    return;
                }
                // This is an ordinal, case-sensitive comparison.
                if (NewPassword != ConfirmPassword)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ambas contraseñas tienen que ser las mismas.", "Ok");
                    return;
                }

                // ConfirmPassword is sent as the new value; it equals NewPassword once the
                // previous check has passed.
                string param = string.Join("<&&>", new string[]
                {
                    Globals.Current.Username,
                    OldPassword,
                    ConfirmPassword
                });

                // Task.Run keeps the blocking proxy call off the UI thread.
                WebServiceResponse<User> response = await Task.Run(() => Tools.consumeProxy<User>("ChangePswd", param));

                if (!response.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", response.message, "Ok");
                    return;
                }

                await _displayAlert.DisplayAlertBRARENEX("Contraseña", "La contraseña ha sido cambiada exitosamente!", "Ok");

                // Setting null raises change notifications, so bound entries are emptied after
                // success.
                OldPassword = null;
                NewPassword = null;
                ConfirmPassword = null;

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ChangePassword", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy on every exit, including exceptions.
                IsBusy = false;
            }
        }
    }
}
