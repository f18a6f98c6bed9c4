/*
 * Loads the news items through the "AppNews" proxy call, sorts them newest first and exposes them
 * as NewsList. Tapping an item opens its link with the device launcher. The share command passes
 * an item's title and link to the platform share sheet. Each method catches its own exceptions,
 * logs them to analytics and shows the generic error alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using System.Threading.Tasks;

namespace NorriRo.ViewModels
{
    public class NoticiasViewModel : BaseViewModel
    {
        #region Properties

        private ObservableCollection<AppNews> _newsList;
        public ObservableCollection<AppNews> NewsList
        {
            get { return _newsList; }
            set { SetProperty(ref _newsList, value); }
        }


        #endregion
        public NoticiasViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) 
            : base(navigationService, displayAlert)
        {
        }

        #region Commands

        public ICommand NewsListTappedCommand => new Command(NewsListTapped);

        #endregion

        #region Commands

        public ICommand ShareNewsCommand => new Command(ShareNews);

        #endregion
        /// <summary>
        /// Fetches only when NewsList is null or empty. Later calls keep the loaded list, and a
        /// failed or empty load is retried on the next call.
        /// </summary>
        public async Task InitializeData()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataNoticias");
                IsBusy = true;
                if (NewsList == null || NewsList.Count <= 0)
                {
                    // Running the proxy call through Task.Run keeps the UI thread free while
                    // waiting.
                    var newsResponse = await Task.Run(() =>
                    {
                        return Tools.consumeProxy<AppNews>("AppNews", "");
                    });
                    if (!newsResponse.successful)
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando las noticias", "Ok");
                    }
                    else if (newsResponse.body.Count <= 0)
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Error", "No se encontraron noticias configuradas!", "Ok");
                    }
                    else
                    {
                        // The sort key is modifiedDate, or createdDate when modifiedDate is null.
                        // So an item created on day 1 and edited on day 10 sorts ahead of one
                        // created on day 5 and never edited.
                        NewsList = new ObservableCollection<AppNews>(newsResponse.body.OrderByDescending(x => x.modifiedDate ?? x.createdDate));
                    }
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataNoticias", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async void NewsListTapped(object selectedItem)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("NewsListTapped");

                // Anything that is not an AppNews becomes null here and gets the same alert as a
                // link that can't be opened.
                var SelectedAppNews = selectedItem as AppNews;

                if (SelectedAppNews == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrió un error abriendo la página!", "OK");
                    return;
                }
                if (!await Launcher.CanOpenAsync(SelectedAppNews.link))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrió un error abriendo la página!", "OK");
                    return;
                }

                await Launcher.OpenAsync(SelectedAppNews.link);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("NewsListTapped", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async void ShareNews(object selectedItem)
        {
            try
            {

                AnalyticsHelper.GlobalTrackEvent("ShareNews");

                var SelectedAppNews = selectedItem as AppNews;
                
                // The title fills Title, Subject and Text, and the link goes in Uri. If the
                // argument isn't an AppNews, reading its fields throws and the catch shows the
                // generic alert.
                var request = new ShareTextRequest
                {
                    Uri = SelectedAppNews.link,
                    Title = SelectedAppNews.title,
                    Subject = SelectedAppNews.title,
                    Text = SelectedAppNews.title
                    
                };

                await Share.RequestAsync(request);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ShareNews", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
