/*
 * Drives the sign-up form. InitializeData fills the security-question list from the "getQuestions"
 * proxy call, and the form binds its fields to the properties here. RegisterCommand runs Register,
 * which calls ValidateFields first. Only when validation passes does it copy the entered values
 * into NewUser and send NewUser as JSON through the "RegEmail" proxy call. Validation and server
 * failures are shown through the display-alert service instead of being thrown, IsBusy is cleared
 * in finally blocks, and SlidedToIndex turns the step index from the view into a progress fraction
 * and label.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using NorriRo.ViewModels;

namespace NorriRo.ViewModels
{
    public class RegistroViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Set only by InitializeData, which replaces the whole collection, and stays null until
        /// that call succeeds.
        /// </summary>
        private ObservableCollection<Questions> _questions;
        public ObservableCollection<Questions> Questions
        {
            get { return _questions; }
            set { SetProperty(ref _questions, value); }
        }

        /// <summary>
        /// Register sends only the idkey of each selected question, and ValidateFields rejects the
        /// pair when the two selections compare equal with ==.
        /// </summary>
        private Questions _selectedQuestion1;
        public Questions SelectedQuestion1
        {
            get { return _selectedQuestion1; }
            set { SetProperty(ref _selectedQuestion1, value); }
        }

        private Questions _selectedQuestion2;
        public Questions SelectedQuestion2
        {
            get { return _selectedQuestion2; }
            set { SetProperty(ref _selectedQuestion2, value); }
        }

        private User _newUser;
        public User NewUser
        {
            get { return _newUser; }
            set { SetProperty(ref _newUser, value); }
        }

        /// <summary>
        /// Kept outside NewUser so it can be checked against ConfirmPassword before Register copies
        /// it into NewUser.password.
        /// </summary>
        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref _confirmPassword, value); }
        }

        /// <summary>
        /// The contract number as typed. Register folds it into NewUser.memberid and then clears
        /// it.
        /// </summary>
        private string _numContrato;
        public string NumContrato
        {
            get { return _numContrato; }
            set { SetProperty(ref _numContrato, value); }
        }

        /// <summary>
        /// Starts at the current date and time and is reset to that after a successful
        /// registration; today's date counts as not chosen. Only the month, day and year are sent.
        /// </summary>
        private DateTime _dateOfBirth = DateTime.Now;
        public DateTime DateOfBirth
        {
            get { return _dateOfBirth; }
            set { SetProperty(ref _dateOfBirth, value); }
        }

        private bool _isPopUpOpen;
        public bool IsPopUpOpen
        {
            get { return _isPopUpOpen; }
            set { SetProperty(ref _isPopUpOpen, value); }
        }

        private float _progress;
        public float Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        private string _progressLabel;
        public string ProgressLabel
        {
            get { return _progressLabel; }
            set { SetProperty(ref _progressLabel, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of these properties builds a new Command instance that wraps the method of the
        /// same purpose.
        /// </summary>
        public ICommand RegisterCommand => new Command(Register);

        public ICommand PopUpCardCommand => new Command(PopUpCard);

        public ICommand SlidedToIndexCommand => new Command(SlidedToIndex);

        #endregion

        public RegistroViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) 
            : base(navigationService, displayAlert)
        {
            NewUser = new User();
        }

        /// <summary>
        /// Loads the security questions. As in Register, the proxy call runs through Task.Run, off
        /// the caller's thread.
        /// </summary>
        public async Task InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataRegistro");
                IsBusy = true;

                var questionsResponse = await Task.Run(() => Tools.consumeProxy<Questions>("getQuestions", string.Empty));
                // On a failed response Questions keeps its previous value, which is null on the
                // first load.
                if (!questionsResponse.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    return;
                }

                // Replacing the collection instead of adding to it means repeated calls don't
                // duplicate entries.
                Questions = new ObservableCollection<Questions>(questionsResponse.body);
                

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataRegistro", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void PopUpCard()
        {
            IsPopUpOpen = true;
        }

        /// <summary>
        /// Returns true only if every check passes. It shows one alert for the first rule that
        /// fails and stops there. The empty-field test comes first, so the later checks can read
        /// the strings without null checks. After that the order is: username pattern (six or more
        /// ASCII letters or digits, so "user_1" fails on the underscore), email, a password of at
        /// least eight characters, a digit, a lowercase letter, an uppercase letter, matching
        /// confirmation, contract number, distinct questions, and distinct answers.
        /// </summary>
        async Task<bool> ValidateFields()
        {
            AnalyticsHelper.GlobalTrackEvent("ValidateFieldsRegistro");
            // This pattern makes sure that there are at least 7 digits.
            Regex matchNumber = new Regex(@"^(\d{7})");
            // This pattern will check that the username is only letters & numbers and over 6 characters (no spaces allowed)
            Regex matchAlphaNumericUsername = new Regex(@"^[a-zA-Z0-9]{6,}$");

            //Verify that all fields are not empty
            if (!(
                string.IsNullOrWhiteSpace(NewUser.username) ||
                string.IsNullOrWhiteSpace(NewUser.email) ||
                string.IsNullOrWhiteSpace(Password) ||
                string.IsNullOrWhiteSpace(ConfirmPassword) ||
                string.IsNullOrWhiteSpace(NumContrato) ||
                string.IsNullOrWhiteSpace(NewUser.lastFourSSN) ||
                DateOfBirth.Date == DateTime.Today ||
                SelectedQuestion1 == null ||
                SelectedQuestion2 == null ||
                string.IsNullOrWhiteSpace(NewUser.answer1) ||
                string.IsNullOrWhiteSpace(NewUser.answer2)))
            {
                //Verify that the username matches the pattern
                if (!matchAlphaNumericUsername.IsMatch(NewUser.username))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El usuario debe ser mínimo 6 caracteres. No debe contener espacios y solamente se permiten letras y dígitos.", "Ok");
                    return false;
                }

                //Verify that the email is valid
                if (!Tools.IsValidEmail(NewUser.email))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor ingresar un correo electrónico válido.", "Ok");
                    return false;
                }

                //Verify that the password is at least 8 characters
                if (Password.Length < 8)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe ser de por lo menos ocho caracteres.", "Ok");
                    return false;
                }

                //Verify that the password contains a digit
                if (!Password.Any(char.IsDigit))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener un digito.", "Ok");
                    return false;
                }

                //Verify that the password contains a lower case letter
                if (!Password.Any(char.IsLower))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener una letra minúscula.", "Ok");
                    return false;
                }

                //Verify that the password contains an upper case letter
                if (!Password.Any(char.IsUpper))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La contraseña debe contener una letra mayúscula.", "Ok");
                    return false;
                }

                //Verify that the password and the confirm password are the same
                if (!Password.Equals(ConfirmPassword))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ambas contraseñas tienen que ser las mismas.", "Ok");
                    return false;
                }

                //Verify that the contract has 7 digits
                if (NumContrato.Length < 7 || !matchNumber.IsMatch(NumContrato))
                {
                    // The pattern is anchored only at the start. Together with the length test,
                    // this means the first seven characters must be digits: "1234567" passes,
                    // while "123456" fails on length.
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El numero de contrato debe ser 7 digitos.", "Ok");
                    return false;
                }

                //Verify that the selected questions are not the same
                if (SelectedQuestion1 == SelectedQuestion2)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Las preguntas secretas no pueden ser las mismas.", "Ok");
                    return false;
                }

                // string.Equals compares ordinally and is case-sensitive, so "Azul" and "azul"
                // count as different answers.
                if (NewUser.answer1.Equals(NewUser.answer2))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Las contestaciones a las preguntas secretas no pueden ser las mismas.", "Ok");
                    return false;
                }

                return true;
            }
            else
            {
                // Reached when any required field is empty or only whitespace. No other rule is
                // checked in that case.
                await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar todos los campos.", "Ok");
                return false;
            }
        }

        /// <summary>
        /// Bound through RegisterCommand. Because it is async void, failures have to be handled
        /// inside, and the catch logs them and shows the generic alert.
        /// </summary>
        public async void Register()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("Register");
                IsBusy = true;

                if (await ValidateFields())
                {
                    // The contract number is wrapped into the member id, so "1234567" becomes
                    // "FM123456701".
                    NewUser.memberid = "FM" + NumContrato + "01";
                    NewUser.password = Password;
                    // Cleared before the request is sent. After a server rejection the user must
                    // type the contract number again, while the other fields keep their values.
                    NumContrato = string.Empty;
                    // Month-first with a four-digit year; the time part of DateOfBirth is dropped.
                    NewUser.dob = DateOfBirth.ToString("MM/dd/yyyy");
                    // Only the question keys are added here, because the answers are already on
                    // NewUser, where ValidateFields read them.
                    NewUser.question1 = SelectedQuestion1.idkey;
                    NewUser.question2 = SelectedQuestion2.idkey;
                    NewUser.pinnumber = "";
                    NewUser.firstName = "";
                    NewUser.lastName = "";

                    // Running the proxy call through Task.Run and awaiting it keeps the UI thread
                    // free during the request.
                    var regResponse = await Task.Run(() =>
                    {
                        return Tools.consumeProxy<User>("RegEmail", Newtonsoft.Json.JsonConvert.SerializeObject(NewUser));
                    });
                    if (!regResponse.successful)
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Error", regResponse.message, "Ok");
                    }
                    else
                    {
                        await _displayAlert.DisplayAlertBRARENEX("", "Su cuenta ha sido creada exitosamente. Se le ha enviado un correo electrónico para confirmación de la cuenta.", "Ok");
                        // After navigation every field is reset, so a later visit to this page
                        // starts with a fresh User and an empty form.
                        await _navigationService.NavigateToInicio();
                        NewUser = new User();
                        Password = string.Empty;
                        ConfirmPassword = string.Empty;
                        NumContrato = string.Empty;
                        DateOfBirth = DateTime.Now;
                        SelectedQuestion1 = null;
                        SelectedQuestion2 = null;
                    }
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("Register", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Progress is index / 3. For example, index 2 gives about 0.6667, which the P2 format
        /// shows as a percentage with two decimals followed by "completado". args must be a boxed
        /// int, or the cast throws.
        /// </summary>
        public void SlidedToIndex(object args)
        {
            int index = (int)args;
            Progress = (float)(index * (1.0 / 3));
            ProgressLabel = $"{Progress:P2} " + "completado";
        }
    }
}
