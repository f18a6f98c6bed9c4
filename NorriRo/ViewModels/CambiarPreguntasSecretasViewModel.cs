/*
 * Changes the user's two secret questions and answers. InitializeData loads the question list from
 * the proxy's "getQuestions" operation into Questions. ChangeSecretQuestions then checks that
 * every field is filled and that two different questions were picked. It sends username, password,
 * both question ids and both answers to "ChangeQstns" on a worker thread, and clears the form on
 * success. The constructor does not load questions, so InitializeData must be called before
 * choices exist.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class CambiarPreguntasSecretasViewModel : BaseViewModel
    {
        #region Internal Properties

        private string _password;
        private string _answer1;
        private string _answer2;

        private Questions _selectedQuestion1;
        private Questions _selectedQuestion2;
        /// <summary>
        /// Options for both question selections; only InitializeData fills it.
        /// </summary>
        private ObservableCollection<Questions> _questions;

        #endregion

        #region Public Properties

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value, nameof(Password));
            }
        }

        public string Answer1
        {
            get
            {
                return _answer1;
            }
            set
            {
                SetProperty(ref _answer1, value, nameof(Answer1));
            }
        }

        public string Answer2
        {
            get
            {
                return _answer2;
            }
            set
            {
                SetProperty(ref _answer2, value, nameof(Answer2));
            }
        }

        public Questions SelectedQuestion1
        {
            get
            {
                return _selectedQuestion1;
            }
            set
            {
                SetProperty(ref _selectedQuestion1, value, nameof(SelectedQuestion1));
            }
        }

        public Questions SelectedQuestion2
        {
            get
            {
                return _selectedQuestion2;
            }
            set
            {
                SetProperty(ref _selectedQuestion2, value, nameof(SelectedQuestion2));
            }
        }

        public ObservableCollection<Questions> Questions
        {
            get
            {
                return _questions;
            }
            set
            {
                SetProperty(ref _questions, value, nameof(Questions));
            }
        }

        public ICommand ChangeSecretQuestionsCommand => new Command(ChangeSecretQuestions);

        #endregion

        public CambiarPreguntasSecretasViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
        }

        /// <summary>
        /// async void: exceptions are caught inside. Task.Run keeps the blocking proxy call off the
        /// calling thread.
        /// </summary>
        public async void InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataPreguntasSecretas");
                IsBusy = true;
                WebServiceResponse<Questions> response = await Task.Run(() => Tools.consumeProxy<Questions>("getQuestions", string.Empty));

                if (!response.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    return;
                }

                // Replaces the whole collection, raising a property change so bindings take the
                // new instance.
                Questions = new ObservableCollection<Questions>(response.body);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataPreguntasSecretas", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async void ChangeSecretQuestions()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("ChangeSecretQuestions");
                IsBusy = true;
                // Whitespace-only text counts as empty. The early returns here leave IsBusy set
                // until the finally block clears it.
                if (string.IsNullOrWhiteSpace(Password) || SelectedQuestion1 == null || SelectedQuestion2 == null ||
                    string.IsNullOrWhiteSpace(Answer1) || string.IsNullOrWhiteSpace(Answer2))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar todos los campos.", "Ok");
                    return;
                }

                // Compares references, so picking the same instance from Questions for both is
                // rejected. Two distinct instances with equal idkey are not caught here.
                if (SelectedQuestion1 == SelectedQuestion2)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Las preguntas secretas no pueden ser las mismas.", "Ok");
                    return;
                }

                // An object array makes Join call ToString on each idkey. The order is username,
                // password, question 1, question 2, answer 1, answer 2.
                string param = string.Join("<&&>", new object[]
                {
                    Globals.Current.Username,
                    Password,
                    SelectedQuestion1.idkey,
                    SelectedQuestion2.idkey,
                    Answer1,
                    Answer2
                });

                // Task.Run keeps the blocking proxy call off the UI thread.
                WebServiceResponse<User> response = await Task.Run(() => Tools.consumeProxy<User>("ChangeQstns", param));

                if (!response.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", response.message, "Ok");
                    return;
                }

                await _displayAlert.DisplayAlertBRARENEX("Contraseña", "La preguntas secretas han sido cambiadas exitosamente!", "Ok");
                // Nulling each property clears the bound form after success.
                Password = null;
                SelectedQuestion1 = null;
                SelectedQuestion2 = null;
                Answer1 = null;
                Answer2 = null;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ChangeSecretQuestions", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy on every exit, including the early returns above.
                IsBusy = false;
            }
        }
    }
}
