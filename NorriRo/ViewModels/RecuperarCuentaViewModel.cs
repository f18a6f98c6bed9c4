/*
 * Sends an account-recovery request for the entered email address. Validation goes in order: a
 * blank email is rejected first, then a badly formed one via Tools.IsValidEmail. SelectedMethod
 * chooses the proxy endpoint: 0 uses "ForgotJson" and any other value uses "ForgotUserJson". The
 * result is reported with an alert, and Email is cleared only on success.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class RecuperarCuentaViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts at 0. Any non-zero value, whether 1 or 5, selects the second endpoint.
        /// </summary>
        private int _selectedMethod;
        public int SelectedMethod
        {
            get { return _selectedMethod; }
            set { SetProperty(ref _selectedMethod, value); }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        /// <summary>
        /// The async void handler is passed as a plain Action, and a new Command is created each
        /// time the property is read.
        /// </summary>
        public ICommand RecuperarCuentaCommand => new Command(RecuperarCuenta);

        public RecuperarCuentaViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            SelectedMethod = 0;
        }

        public async void RecuperarCuenta()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Email))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar el campo del correo electrónico.", "Ok");
                    return;
                }

                if (!Tools.IsValidEmail(Email))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor escribir un correo electrónico válido.", "Ok");
                    return;
                }

                AnalyticsHelper.GlobalTrackEvent("RecuperarCuenta");

                IsBusy = true;

                WebServiceResponse<User> response = null;

                if (SelectedMethod == 0)
                    response = await Task.Run(() => Tools.consumeProxy<User>("ForgotJson", Email));
                else
                    response = await Task.Run(() => Tools.consumeProxy<User>("ForgotUserJson", Email));

                IsBusy = false;

                // Every unsuccessful response shows the same "not found" message; any message from
                // the server is not displayed.
                if (!response.successful)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Correo electrónico no existe en nuestro sistema.", "Ok");
                    return;
                }

                await _displayAlert.DisplayAlertBRARENEX("", "Se le ha enviado un correo electrónico a la direccion ingresada para continuar con el proceso solicitado.", "Ok");
                // Clearing happens only after the success alert, so after a failure the user can
                // correct the address without retyping it.
                Email = string.Empty;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("RecuperarCuenta", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
