/*
 * Holds the pre-authorization list, detail and submit state. PreAutosViewModel receives the
 * authorizations and member details through InitializeData. It sends a tapped item to the detail
 * screen and the member collection to the submit screen. DetallesPreAutosViewModel only exposes
 * the pre-authorization it was built with.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{   
    public class DetallesPreAutosViewModel : BaseViewModel
    {
        private InformixPreAuth _preAuth;
        public InformixPreAuth PreAuth
        {
            get => _preAuth;
            set => SetProperty(ref _preAuth, value);
        }
        public DetallesPreAutosViewModel(InformixPreAuth preAuth)
        {
            PreAuth = preAuth;
        }

    }

    public class PreAutosViewModel : BaseViewModel
    {
        private ObservableCollection<InformixPreAuth> _authorizations;
        public ObservableCollection<InformixPreAuth> Authorizations { get => _authorizations; set => SetProperty(ref _authorizations, value); }

        private ObservableCollection<InformixMemberDetail> _currentMemberDetail;
        public ObservableCollection<InformixMemberDetail> CurrentMemberDetail { get => _currentMemberDetail; set => SetProperty(ref _currentMemberDetail, value); }

        /// <summary>
        /// Commands are rebuilt on each read; CurrentMemberDetail is null until InitializeData has
        /// run.
        /// </summary>
        public ICommand SubmitPreAuthCommand => new Command(() =>
        {
            _navigationService.NavigateToSubmitPreAuth(CurrentMemberDetail);
        });


        public ICommand PreAutoTappedCommand => new Command(PreAutoTapped);

        public PreAutosViewModel(INavigationService navigationService, IDisplayAlertService displayAlertService) : base(navigationService, displayAlertService)
        {            
        }

        public void PreAutoTapped(object param)
        {
            // A parameter that is not an InformixPreAuth becomes null through the as cast and is
            // still passed to navigation.
            _navigationService.NavigateToPreAuthDetails(param as InformixPreAuth);
        }


        /// <summary>
        /// Both collections are stored as given, replacing any earlier ones.
        /// </summary>
        public void InitializeData(ObservableCollection<InformixPreAuth> authorizations, ObservableCollection<InformixMemberDetail> currentMemberDetail)
        {
            Authorizations = authorizations;
            CurrentMemberDetail = currentMemberDetail;            
        }
    }
}
