/*
 * Base of every view model: the MVVM helpers' Title, IsBusy and SetProperty, and the navigation
 * and alert services that MainPage hands to each page.
 */
using NorriRo.Interfaces;

namespace NorriRo.ViewModels
{
    public class BaseViewModel : MvvmHelpers.BaseViewModel
    {
        protected INavigationService _navigationService;
        protected IDisplayAlertService _displayAlert;

        public BaseViewModel() { }

        public BaseViewModel(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            _navigationService = navigationService;
            _displayAlert = displayAlert;
        }
    }
}
