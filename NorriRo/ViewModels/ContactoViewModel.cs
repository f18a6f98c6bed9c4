/*
 * Backs a contact screen: it loads the list of selectable issues, checks the typed name, address,
 * email, phone and comment, can look up a contract through the "subinfo" proxy call, and files the
 * case through "NewContact". SubmitContacto drives the sequence: ValidateFields first, then fixed
 * case fields, then ValidateNumContrato, then the chosen issue and SeparateComentario, then the
 * serialized send. Any step that returns false stops the submit. Every check that rejects clears
 * IsBusy before returning, and the catch and finally blocks also clear it. A separate command
 * dials the call center only on weekday business hours.
 */
using System;
using System.Collections.Generic;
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
    public class ContactoViewModel : BaseViewModel
    {
        private List<CustomerServiceForm> _customerServiceForm;
        public List<CustomerServiceForm> CustomerServiceForm { get => _customerServiceForm; set => SetProperty(ref _customerServiceForm, value); }

        private CustomerServiceForm _selectedIssue;
        public CustomerServiceForm SelectedIssue { get => _selectedIssue; set => SetProperty(ref _selectedIssue, value); }

        private bool _toggleNumContrato;
        public bool ToggleNumContrato { get => _toggleNumContrato; set => SetProperty(ref _toggleNumContrato, value); }

        private CustomerServiceContact _customerServiceContact;
        public CustomerServiceContact CustomerServiceContact { get => _customerServiceContact; set => SetProperty(ref _customerServiceContact, value); }

        private string _numContrato;
        public string NumContrato { get => _numContrato; set => SetProperty(ref _numContrato, value); }

        private string _comentario;
        public string Comentario { get => _comentario; set => SetProperty(ref _comentario, value); }

        /// <summary>
        /// Expression-bodied, so each read of the property creates a new Command wrapping
        /// SubmitContacto.
        /// </summary>
        public ICommand SubmitContactoCommand => new Command(SubmitContacto);

        public ICommand CallCenterCommand => new Command(CallCenterCall);

        public ContactoViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            CustomerServiceContact = new CustomerServiceContact();
        }

        /// <summary>
        /// Fills CustomerServiceForm with the issue options the user picks from into SelectedIssue;
        /// the proxy call runs on the thread pool with an empty payload, and on an unsuccessful
        /// response the existing list is left as it is.
        /// </summary>
        public async Task InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataContacto");
                IsBusy = true;
                var customerServiceResponse = await Task.Run(() => Tools.consumeProxy<CustomerServiceForm>("GetCustomerServiceForm", ""));
                if (!customerServiceResponse.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    return;
                }
                CustomerServiceForm = customerServiceResponse.body;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataContacto", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// async void so it can serve as a Command target; nothing awaits it, so every exception
        /// has to be caught here.
        /// </summary>
        public async void SubmitContacto()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("SubmitContacto");
                // Validation runs before IsBusy is set, and each rejecting check has already shown
                // its own alert.
                if (!await ValidateFields()) return;
                IsBusy = true;
                CustomerServiceContact.cod_ofic = "PAT";
                CustomerServiceContact.caso_tipo = "S";
                CustomerServiceContact.caso_ofic = "WEB";
                CustomerServiceContact.caso_fecha = DateTime.Now;
                // HH is the 24-hour clock, so 14:05:09 is stored as 14:05:09.
                CustomerServiceContact.caso_hora = DateTime.Now.ToString("HH:mm:ss");
                CustomerServiceContact.caso_modo = "WEB";
                // Runs after the fixed case fields are set; on failure it has already alerted, and
                // the partly filled contact stays on the view model for the next attempt.
                if (!await ValidateNumContrato()) return;
                // SelectedIssue is non-null here because ValidateFields rejects a missing issue.
                CustomerServiceContact.serv_sol = SelectedIssue.problem;
                CustomerServiceContact.dep_cargo = SelectedIssue.department;
                CustomerServiceContact.prob_1 = SelectedIssue.title.ToUpper();
                CustomerServiceContact.sol_estatus = "P,P";
                CustomerServiceContact.otelefono_empleo = "1";
                CustomerServiceContact.aanual = "fmhpapp";
                CustomerServiceContact.aacu = DateTime.Now;
                CustomerServiceContact.inicio = DateTime.Now;
                // Relies on Comentario being non-blank and at most 399 characters, which
                // ValidateFields enforces.
                SeparateComentario();
                var idResponse = await Task.Run(() => Tools.consumeProxyListOnly<CustomerServiceContact>("NewContact", JsonConvert.SerializeObject(CustomerServiceContact)));
                // An empty result list means the case was not recorded; the form is kept so the
                // user can try again.
                if (idResponse.Count() == 0)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Formulario no pudo ser registrado.", "Ok");
                    IsBusy = false;
                    return;
                }
                // Only reached on success: the model is replaced and the other inputs are cleared
                // so the next case starts empty.
                CustomerServiceContact = new CustomerServiceContact();
                NumContrato = null;
                SelectedIssue = null;
                ToggleNumContrato = false;
                Comentario = null;
                IsBusy = false;
                await _displayAlert.DisplayAlertBRARENEX("Gracias!", "El formulario ha sido registrado exitosamente.", "Ok");
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("SubmitContacto", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns false with an alert when a requested contract lookup fails; otherwise it fills
        /// the member-related fields of CustomerServiceContact either from the lookup or with fixed
        /// filler values.
        /// </summary>
        private async Task<bool> ValidateNumContrato()
        {
            AnalyticsHelper.GlobalTrackEvent("ValidateNumContrato");
            var subscriberDetail = new InformixMemberDetail();
            if (ToggleNumContrato)
            {
                // The key wraps the typed number, e.g. NumContrato 1234567 is sent as FM123456701.
                var subinfoResponse = await Task.Run(() => Tools.consumeProxy<InformixMemberDetail>("subinfo", "FM" + NumContrato + "01"));
                // Short-circuiting keeps body unread on an unsuccessful response; a first record
                // whose trimmed memberid is XXX is also rejected.
                if (!subinfoResponse.successful || subinfoResponse.body.First().memberid.Trim().Equals("XXX"))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Contrato no pudo ser validado.", "Ok");
                    IsBusy = false;
                    return false;
                }
                subscriberDetail = subinfoResponse.body.First();
                CustomerServiceContact.aseguro_social_ase = subscriberDetail.ss;
                // Convert.ToDateTime parses with the current culture and throws on unparsable
                // text, which SubmitContacto's catch reports.
                CustomerServiceContact.afecha_efectiva = Convert.ToDateTime(subscriberDetail.effectivedate);
                CustomerServiceContact.afecha_cancela = Convert.ToDateTime(subscriberDetail.expirationdate);
                CustomerServiceContact.fecha_nacimien_97 = Convert.ToDateTime(subscriberDetail.bdate);
                CustomerServiceContact.apuesto_empleado = subscriberDetail.contractstatus;
                CustomerServiceContact.aplan_aseg = subscriberDetail.plan_aseg;
                CustomerServiceContact.aagencia_aseg = subscriberDetail.group;
                CustomerServiceContact.azip_code_aseg = subscriberDetail.zipcode1;
            }
            else
            {
                // Without a contract, the member fields still get values: fixed filler text, empty
                // strings and 2099-12-31 dates.
                CustomerServiceContact.aseguro_social_ase = "XXXXXXXXX";
                CustomerServiceContact.afecha_efectiva = new DateTime(2099, 12, 31);
                CustomerServiceContact.afecha_cancela = new DateTime(2099, 12, 31);
                CustomerServiceContact.fecha_nacimien_97 = new DateTime(2099, 12, 31);
                CustomerServiceContact.apuesto_empleado = "n/a";
                CustomerServiceContact.aplan_aseg = string.Empty;
                CustomerServiceContact.aagencia_aseg = string.Empty;
                CustomerServiceContact.azip_code_aseg = string.Empty;
            }
            return true;
        }

        /// <summary>
        /// Splits the comment into 80-character slices across prob_2 to prob_6, and slices beyond
        /// the text stay empty strings. Example: a 170-character comment gives prob_2 characters
        /// 0–79, prob_3 80–159 and prob_4 160–169.
        /// </summary>
        private void SeparateComentario()
        {
            AnalyticsHelper.GlobalTrackEvent("SeparateComentario");
            CustomerServiceContact.prob_2 = "";
            CustomerServiceContact.prob_3 = "";
            CustomerServiceContact.prob_4 = "";
            CustomerServiceContact.prob_5 = "";
            CustomerServiceContact.prob_6 = "";
            // A comment of exactly 80 characters takes the next branch, filling prob_2 with all 80
            // and leaving prob_3 empty.
            if (Comentario.Length <= 79) CustomerServiceContact.prob_2 = Comentario;
            else if (Comentario.Length <= 159)
            {
                CustomerServiceContact.prob_2 = Comentario.Substring(0, 80);
                CustomerServiceContact.prob_3 = Comentario.Substring(80, Comentario.Length - 80);
            }
            else if (Comentario.Length <= 239)
            {
                CustomerServiceContact.prob_2 = Comentario.Substring(0, 80);
                CustomerServiceContact.prob_3 = Comentario.Substring(80, 80);
                CustomerServiceContact.prob_4 = Comentario.Substring(160, Comentario.Length - 160);
            }
            else if (Comentario.Length <= 319)
            {
                CustomerServiceContact.prob_2 = Comentario.Substring(0, 80);
                CustomerServiceContact.prob_3 = Comentario.Substring(80, 80);
                CustomerServiceContact.prob_4 = Comentario.Substring(160, 80);
                CustomerServiceContact.prob_5 = Comentario.Substring(240, Comentario.Length - 240);
            }
            else if (Comentario.Length <= 400)
            {
                CustomerServiceContact.prob_2 = Comentario.Substring(0, 80);
                CustomerServiceContact.prob_3 = Comentario.Substring(80, 80);
                CustomerServiceContact.prob_4 = Comentario.Substring(160, 80);
                CustomerServiceContact.prob_5 = Comentario.Substring(240, 80);
                CustomerServiceContact.prob_6 = Comentario.Substring(320, Comentario.Length - 320);
            }
        }

        /// <summary>
        /// Checks the rules in order, shows the message of the first one that fails and returns
        /// false. Later checks call Length and ToLower on fields the first check has already proved
        /// non-blank.
        /// </summary>
        private async Task<bool> ValidateFields()
        {
            AnalyticsHelper.GlobalTrackEvent("ValidateFields");
            Regex phoneNumberFormatRegex = new Regex(@"^(\d{3}[-]\d{3}[-]\d{4})$");
            // Anchored at both ends, so only exactly seven digits match; the Length test below is
            // applied alongside it.
            Regex numContratoRegex = new Regex(@"^(\d{7})$");
            if (string.IsNullOrWhiteSpace(CustomerServiceContact.anombre_aseg) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.aapellidos_aseg1) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.aapellidos_aseg2) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.adireccion_aseg) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.aciudad_aseg) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.otelefono_ext) ||
                string.IsNullOrWhiteSpace(CustomerServiceContact.atelefono_res) ||
                string.IsNullOrWhiteSpace(Comentario) ||
                SelectedIssue == null)
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Por favor llene todos los campos.", "Ok");
                IsBusy = false;
                return false;
            }
            if (!Tools.IsValidAlphaText(CustomerServiceContact.anombre_aseg) ||
                !Tools.IsValidAlphaText(CustomerServiceContact.aapellidos_aseg1) ||
                !Tools.IsValidAlphaText(CustomerServiceContact.aapellidos_aseg2) ||
                !Tools.IsValidAlphaText(CustomerServiceContact.aciudad_aseg))
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Los campos de Nombre, Apellidos y Ciudad no deben contener dígitos", "Ok");
                IsBusy = false;
                return false;
            }
            // Contract fields are required only when the contract switch is on.
            if (ToggleNumContrato && string.IsNullOrWhiteSpace(NumContrato))
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Por favor llene todos los campos.", "Ok");
                IsBusy = false;
                return false;
            }
            if (ToggleNumContrato)
            {
                if (NumContrato.Length < 7 || !numContratoRegex.IsMatch(NumContrato))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El número de contrato debe ser 7 digitos.", "Ok");
                    IsBusy = false;
                    return false;
                }
            }
            // Anchored at both ends, so only XXX-XXX-XXXX itself matches.
            if (!phoneNumberFormatRegex.IsMatch(CustomerServiceContact.atelefono_res))
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "El número de telefono debe tener el formato XXX-XXX-XXXX.", "Ok");
                IsBusy = false;
                return false;
            }
            // otelefono_ext holds the email address here; it is lowercased only for the check, and
            // the model keeps the typed value.
            if (!Tools.IsValidEmail(CustomerServiceContact.otelefono_ext.ToLower()))
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Por favor ingrese un correo electrónico valido.", "Ok");
                IsBusy = false;
                return false;
            }
            // Allows at most 399 characters, which stays inside the range SeparateComentario can
            // split.
            if (Comentario.Length > 399)
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "El comentario no puede exceder de 400 caracteres.", "Ok");
                IsBusy = false;
                return false;
            }
            // Requires at least 12 characters, the length of XXX-XXX-XXXX, and no spaces anywhere.
            if (CustomerServiceContact.atelefono_res.Length < 12 || CustomerServiceContact.atelefono_res.Contains(" "))
            {
                await _displayAlert.DisplayAlertBRARENEX("Error", "Favor escribir un número de telefono válido.", "Ok");
                IsBusy = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// async void so it can serve as a Command target, with its own catch because nothing
        /// awaits it.
        /// </summary>
        private async void CallCenterCall()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("CallCenterCall");
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, so only Monday–Friday pass.
                // Hours 8 through 17 pass, giving 8:00 to 17:59 local time. Example: Friday 17:45
                // dials, while Friday 18:00 or Saturday 10:00 shows the message.
                if ((int)DateTime.Today.DayOfWeek < 1 || (int)DateTime.Today.DayOfWeek > 5 || DateTime.Now.Hour < 8 || DateTime.Now.Hour > 17)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El centro de llamadas esta disponible los dias Lunes-Viernes desde las 8:00 AM hasta las 5:00 PM.", "Ok.");
                    return;
                }
                // Hands the tel: URI to the platform dialer; if the launch fails, the error lands
                // in the catch.
                await Launcher.OpenAsync("tel:15555550100");
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("CallCenterCall", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
        }
    }
}
