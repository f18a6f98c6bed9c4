/*
 * Backs the side menu. It builds the starting entries, marks the tapped entry as selected, and
 * asks the navigation service to open the matching page. Login state changes the first entry
 * through MessagingCenter: a "LoggedIn" message from ProfileViewModel swaps the home entry for a
 * profile entry, and Logout swaps it back. Logout also clears the login fields in Globals.Current
 * and broadcasts "Logout" before returning to the home page. The class also opens the plan's
 * social media pages with the device launcher and toggles the policies panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using Xamarin.Essentials;
using NorriRo.Extensions;

namespace NorriRo.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {

        #region Properties

        private ObservableCollection<HomeMenuItem> _menuItems;
        public ObservableCollection<HomeMenuItem> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        private HomeMenuItem _selectedMenuItem;
        public HomeMenuItem SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set { SetProperty(ref _selectedMenuItem, value); }
        }

        private bool _isPoliticsOpen;
        public bool IsPoliticsOpen
        {
            get { return _isPoliticsOpen; }
            set { SetProperty(ref _isPoliticsOpen, value); }
        }

        /// <summary>
        /// Built once when the view model is created. With no setter, it never changes afterwards.
        /// </summary>
        private string _appVersion = $"Versión {VersionTracking.CurrentVersion}";
        public string AppVersion
        {
            get { return _appVersion; }
        }

        #endregion

        public MenuViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) 
            : base(navigationService, displayAlert)
        {

            // Inicio starts at index 0 and selected. LoggedIn and Logout insert their replacement
            // entry at that same position.
            MenuItems = new ObservableCollection<HomeMenuItem>
            {
               new HomeMenuItem {Id = MenuItemType.Inicio, Title="Inicio", Icon = "\uF2DC",  IsSelected = true},                
               new HomeMenuItem {Id = MenuItemType.Directorio, Title="Directorio", Icon = "\uF0BE", IsSelected = false },
               new HomeMenuItem {Id = MenuItemType.Facilidades, Title="Facilidades", Icon = "\uF2E2", IsSelected = false },
               new HomeMenuItem {Id = MenuItemType.Cubiertas, Title="Cubiertas", Icon = "\uFECB", IsSelected = false },
               new HomeMenuItem {Id = MenuItemType.Contactenos, Title="Peticiones de Servicio/Contáctenos", Icon = "\uFEB6", IsSelected = false },
               new HomeMenuItem {Id = MenuItemType.Noticias, Title="Noticias", Icon = "\uF395", IsSelected = false },
            };

            // Registers this instance as the subscriber for "LoggedIn" messages sent by
            // ProfileViewModel instances.
            MessagingCenter.Subscribe<ProfileViewModel>(this, "LoggedIn", (sender) =>
            {
                LoggedIn();
            });
        }

        #region Commands

        public ICommand MenuListTappedCommand => new Command(MenuListTapped);

        public ICommand SocialNetworkCommand => new Command(SocialNetworkLink);

        public ICommand PoliticasTappedCommand => new Command(() =>
        {
            IsPoliticsOpen = true;
        });

        public ICommand PoliticasCloseTappedCommand => new Command(() =>
        {
            IsPoliticsOpen = false;
        });

        public ICommand LogoutCommand => new Command(Logout); 

        #endregion

        /// <summary>
        /// Acts only while the home entry is still present, so repeated "LoggedIn" messages leave
        /// the list unchanged after the first. The other entries keep their IsSelected flags.
        /// </summary>
        void LoggedIn()
        {
            var login = MenuItems.Where(x => x.Id == MenuItemType.Inicio).FirstOrDefault();
            if (login != null)
            {
                MenuItems.Remove(MenuItems.Where(x => x.Id == MenuItemType.Inicio).First());
                MenuItems.Insert(0, new HomeMenuItem { Id = MenuItemType.Profile, Title = "Perfil", Icon = "\uF5D2", IsSelected = true });
            }
        }

        /// <summary>
        /// Nothing is cleared unless the user confirms. The menu swap happens only when a profile
        /// entry exists, but the Logout message and the navigation run either way.
        /// </summary>
        async void Logout()
        {
            bool exit = await _displayAlert.DisplayAlertBRARENEX("Cerrar Sesión", "¿Estás seguro de que quieres cerrar sesión?", "Ok", "Cancelar");

            //If select cancel exit
            if (!exit)
            {
                return;
            }

            AnalyticsHelper.GlobalTrackEvent("LogoutEvent");
            Globals.Current.IsUserLoggedIn = false;
            Globals.Current.UserID = 0;
            Globals.Current.FullName = null;

            var profileItem = MenuItems.Where(x => x.Id == MenuItemType.Profile).FirstOrDefault();
            if (profileItem != null)
            {
                MenuItems.Remove(MenuItems.Where(x => x.Id == MenuItemType.Profile).First());
                // The flags on the remaining entries are cleared so that only the newly inserted
                // home entry is marked.
                MenuItems.ForEach(x => x.IsSelected = false);
                MenuItems.Insert(0, new HomeMenuItem { Id = MenuItemType.Inicio, Title = "Inicio", Icon = "\uF2DC", IsSelected = true });
            }

            MessagingCenter.Send(this, "Logout");

            await _navigationService.NavigateToInicio();
        }

        /// <summary>
        /// The tapped object must be a HomeMenuItem, or the cast throws. Selection is matched by
        /// Id, so the first entry with the tapped item's Id gets the flag, and that Id goes to
        /// NavigateFromMenu as an int.
        /// </summary>
        async void MenuListTapped(object item)
        {
            AnalyticsHelper.GlobalTrackEvent("MenuListTapped");

            if (item == null)
                return;

            int SelectedMenuItemID = (int)((HomeMenuItem)item).Id;
            MenuItems.ForEach(x => x.IsSelected = false);
            MenuItems.Where(x => (int)x.Id == SelectedMenuItemID).First().IsSelected = true;

            await _navigationService.NavigateFromMenu(SelectedMenuItemID);
        }

        public async void SocialNetworkLink(object SocialNetwork)
        {
            try
            {   
                AnalyticsHelper.GlobalTrackEvent("SocialNetworkLink");

                // The command parameter must be exactly "facebook", "twitter" or "instagram". Each
                // maps to a fixed page address.
                var SelectedNetwork = SocialNetwork as string;
                Uri uri = null;

                switch (SelectedNetwork)
                {
                    case "facebook":
                        uri = new Uri("https://www.facebook.com/examplehealthplan/");
                        break;
                    case "twitter":
                        uri = new Uri("https://twitter.com/examplehealthplan?lang=en");
                        break;
                    case "instagram":
                        uri = new Uri("https://www.instagram.com/examplehealthplan/");
                        break;
                }

                // If the device reports it cannot open the address, an alert is shown and nothing
                // is launched.
                if (!await Launcher.CanOpenAsync(uri))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Hubo un error abriendo la página!", "OK");
                    return;
                }
                await Launcher.OpenAsync(uri);
            }
            catch(Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("SocialNetworkLink", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
