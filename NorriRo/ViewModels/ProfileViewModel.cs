/*
 * Loads and holds everything the profile screen shows for the logged-in member. InitializeData
 * calls the backend proxy in turn for member info, the virtual card, utilization and
 * pre-authorizations, and builds a child view model from each response. Any failed call or thrown
 * exception shows an alert, clears state through Logout and returns to the start page. After a
 * full load it records the login in Globals, subscribes to the menu's logout and
 * demographic-change messages, and sends "LoggedIn". CurrentPrimaryDetail is handed to the card
 * view model and to options navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using NorriRo.Views;

namespace NorriRo.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        #region Attributes
        private bool _isFirstTabSelected = true;
        public bool IsFirstTabSelected { get => _isFirstTabSelected; set => SetProperty(ref _isFirstTabSelected, value); }

        private InformixMemberDetail _currentPrimaryDetail;
        public InformixMemberDetail CurrentPrimaryDetail { get => _currentPrimaryDetail; set => SetProperty(ref _currentPrimaryDetail, value); }

        private EntregaMedicamentosViewModel _entregaMedicamentosViewModel;
        public EntregaMedicamentosViewModel EntregaMedicamentosViewModel { get => _entregaMedicamentosViewModel; set => SetProperty(ref _entregaMedicamentosViewModel, value); }

        private MyBenefitsViewModel _myBenefitsViewModel;
        public MyBenefitsViewModel MyBenefitsViewModel { get => _myBenefitsViewModel; set => SetProperty(ref _myBenefitsViewModel, value); }

        private TarjetaProfileViewModel _tarjetaProfileViewModel;
        public TarjetaProfileViewModel TarjetaProfileViewModel { get => _tarjetaProfileViewModel; set => SetProperty(ref _tarjetaProfileViewModel, value); }

        private CertificacionesViewModel _certificacionesViewModel;
        public CertificacionesViewModel CertificacionesViewModel { get => _certificacionesViewModel; set => SetProperty(ref _certificacionesViewModel, value); }

        private UtilizationPageViewModel _utilizationViewModel;
        public UtilizationPageViewModel UtilizationViewModel { get => _utilizationViewModel; set => SetProperty(ref _utilizationViewModel, value); }

        private PreAutosViewModel _preAutoViewModel;
        public PreAutosViewModel PreAutoViewModel { get => _preAutoViewModel; set => SetProperty(ref _preAutoViewModel, value); }

        public ICommand OptionsCommand => new Command(() => NavigateToOpciones());
        #endregion Attributes

        #region Constructors
        public ProfileViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert) { }
        public ProfileViewModel() { }
        #endregion

        #region Methods
        private void NavigateToOpciones()
        {
            // Blocks navigation while InitializeData is still loading, because
            // CurrentPrimaryDetail may not be set yet.
            if (IsBusy) return;
            _navigationService.NavigateToOpciones(CurrentPrimaryDetail);
        }
        #endregion

        #region Commands
        public ICommand ExternalLinksCommand => new Command<string>((string uri) => LinkLaunch(uri));
        #endregion

        #region CommandMethods
        /// <summary>
        /// This is async void because it runs from a command, so the caller cannot observe its
        /// exceptions; the catch here is the only place a failure to open the browser gets logged
        /// and shown.
        /// </summary>
        private async void LinkLaunch(string uri)
        {
            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("Launch External Link", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
        }
        #endregion

        #region HomePage Methods
        public async Task InitializeData()
        {
            try
            {
                // Skips reloading when the detail already loaded belongs to the current member;
                // the finally block still clears IsBusy.
                if (Globals.Current.MemberID == this.CurrentPrimaryDetail?.memberid) { return; }
                AnalyticsHelper.GlobalTrackEvent("InitializeDataProfile");
                IsFirstTabSelected = true;
                IsBusy = true;
                // Each proxy call runs through Task.Run, which keeps the blocking request off the
                // UI thread.
                var responseSubInfo = await Task.Run(() => Tools.consumeProxy<InformixMemberDetail>("subinfo", Globals.Current.MemberID));
                if (!responseSubInfo.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    Logout();
                    await _navigationService.NavigateToInicio();
                    return;
                }
                // First() throws on an empty body, and that failure goes through the catch block's
                // logout path.
                CurrentPrimaryDetail = responseSubInfo.body.First();
                // Builds three "<&&>"-separated fields. For memberid "12345678901" the parameter
                // is "123456789<&&>" + effectivedate + "<&&>01", the first nine and last two
                // characters. A memberid shorter than nine characters makes Substring throw, which
                // also ends in the catch block.
                var parametersVirtualCard = string.Join("<&&>", CurrentPrimaryDetail.memberid.Substring(0, 9), CurrentPrimaryDetail.effectivedate, CurrentPrimaryDetail.memberid.Substring(CurrentPrimaryDetail.memberid.Length - 2));
                var responseVirtualCard = await Task.Run(() => Tools.consumeProxyListOnly<VirtualCard>("VirtualCard", parametersVirtualCard, true));
                if (responseVirtualCard.Count() == 0)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    Logout();
                    await _navigationService.NavigateToInicio();
                    return;
                }
                // Picks which card layout the child view models show; both flags are set so one is
                // always the opposite of the other.
                bool IsQUAMEMEXGroup = CurrentPrimaryDetail.group == "2568" || CurrentPrimaryDetail.group == "2569";
                TarjetaProfileViewModel = new TarjetaProfileViewModel(_navigationService, _displayAlert)
                {
                    CurrentPrimaryDetail = this.CurrentPrimaryDetail,
                    IsQUAMEMEXGroup = IsQUAMEMEXGroup,
                    IsRegularGroup = !IsQUAMEMEXGroup,
                    TarjetaViewModel = new TarjetaVirtualViewModel()
                    {
                        IsQUAMEMEXGroup = IsQUAMEMEXGroup,
                        IsRegularGroup = !IsQUAMEMEXGroup,
                        VirtualCard = responseVirtualCard.FirstOrDefault()
                    }
                };
                CertificacionesViewModel = new CertificacionesViewModel(_navigationService, _displayAlert)
                {
                    CurrentMemberDetail = responseSubInfo.body
                };
                // The empty fields still emit separators, so the parameter reads
                // "<memberid><&&><&&><&&>F<&&>Limited<&&>*".
                var utilParams = string.Join("<&&>", CurrentPrimaryDetail.memberid, "", "", "F", "Limited", "*");
                var responseUtil = await Task.Run(() => Tools.consumeProxy<UtilizationDetails>("MembUtil", utilParams));
                if (!responseUtil.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    Logout();
                    await _navigationService.NavigateToInicio();
                    return;
                }
                UtilizationViewModel = new UtilizationPageViewModel(_navigationService, _displayAlert);
                UtilizationViewModel.InitializeData(responseSubInfo.body, responseUtil.body);
                // Pre-authorizations are searched by the first nine characters of the member ID
                // only.
                var responsePreauth = await Task.Run(() => Tools.consumeProxy<Authorizations>("SearchPAs", CurrentPrimaryDetail.memberid.Substring(0, 9)));
                if (!responsePreauth.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    Logout();
                    await _navigationService.NavigateToInicio();
                    return;
                }
                PreAutoViewModel = new PreAutosViewModel(_navigationService, _displayAlert);
                // Only the first response item's auths list is used.
                PreAutoViewModel.InitializeData(new ObservableCollection<InformixPreAuth>(responsePreauth.body.First().auths), new ObservableCollection<InformixMemberDetail>(responseSubInfo.body));
                // Globals is updated only after every request has succeeded, so listeners of
                // "LoggedIn" see a complete profile.
                Globals.Current.IsUserLoggedIn = true;
                Globals.Current.FullName = CurrentPrimaryDetail.fullname;
                // These subscriptions are made after a successful load, so a menu logout clears
                // this view model's state and a demographic update replaces the primary detail.
                MessagingCenter.Subscribe<MenuViewModel>(this, "Logout", (MenuViewModel sender) =>
                {
                    Logout();
                });
                MessagingCenter.Subscribe<InformacionDemograficaViewModel, List<InformixMemberDetail>>(this, "DemoInfo", (InformacionDemograficaViewModel sender, List<InformixMemberDetail> args) =>
                {
                    ChangeMemberDetail(args);
                });
                MessagingCenter.Send(this, "LoggedIn");
                AnalyticsHelper.GlobalTrackEvent("InitializeDataProfile");
                // These two are built without loaded data and are nulled again by Logout.
                EntregaMedicamentosViewModel = new EntregaMedicamentosViewModel(_navigationService, _displayAlert);
                MyBenefitsViewModel = new MyBenefitsViewModel(_navigationService, _displayAlert);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Catches any exception from the load, including an empty First() or a short
                // Substring, and leaves the screen the same way a failed response does.
                AnalyticsHelper.GlobalTrackError("InitializeDataProfile", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
                Logout();
                await _navigationService.NavigateToInicio();
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Takes the first member in the list as the new primary detail; an empty list makes
        /// First() throw InvalidOperationException.
        /// </summary>
        private void ChangeMemberDetail(List<InformixMemberDetail> args)
        {
            CurrentPrimaryDetail = args.First();
        }

        /// <summary>
        /// Nulling CurrentPrimaryDetail makes the guard in InitializeData fail for a real member
        /// ID, so the next call reloads everything. Removing the "Logout" and "DemoInfo"
        /// subscriptions lets a later successful load subscribe again.
        /// </summary>
        private void Logout()
        {
            CurrentPrimaryDetail = null;
            TarjetaProfileViewModel = null;
            UtilizationViewModel = null;
            CertificacionesViewModel = null;
            PreAutoViewModel = null;
            EntregaMedicamentosViewModel = null;
            MyBenefitsViewModel = null;
            MessagingCenter.Unsubscribe<MenuViewModel>(this, "Logout");
            MessagingCenter.Unsubscribe<InformacionDemograficaViewModel, List<InformixMemberDetail>>(this, "DemoInfo");
        }
        #endregion
    }
}
