/*
 * Supplies three coverage page URLs to web views and handles their navigation events. The
 * navigating handler raises IsBusy, cancels about:blank loads and sends any URL containing .pdf to
 * an app outside this one, while the navigated handler clears IsBusy when a page finishes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class CubiertasViewModel : BaseViewModel
    {
        public string _linkGobierno;
        public string LinkGobierno { get => _linkGobierno; set => SetProperty(ref _linkGobierno, value); }

        public string _linkPrivado;
        public string LinkPrivado { get => _linkPrivado; set => SetProperty(ref _linkPrivado, value); }

        public string _linkIndividual;
        public string LinkIndividual { get => _linkIndividual; set => SetProperty(ref _linkIndividual, value); }

        /// <summary>
        /// The command parameter is passed on unchanged and is read as the web view's navigating
        /// event arguments.
        /// </summary>
        public ICommand WebViewNavigatingCommand => new Command(async eventArgs => await WebViewNavigating(eventArgs));

        public ICommand WebViewNavigatedCommand => new Command(WebViewNavigated);

        public CubiertasViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            LinkGobierno = "https://www.healthplan.example/empleados-gobierno-2/";
            LinkPrivado = "https://www.healthplan.example/empresas-privadas/";
            LinkIndividual = "https://www.healthplan.example/plan-directo-2/";
        }

        /// <summary>
        /// IsBusy is cleared here only for the two cancelled cases and on a failure; any other URL
        /// loads normally and leaves clearing to WebViewNavigated.
        /// </summary>
        public async Task WebViewNavigating(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatingCubiertas");
                IsBusy = true;
                var eventArgs = value as WebNavigatingEventArgs;
                if (eventArgs.Url.Contains("about:blank"))
                {
                    eventArgs.Cancel = true;
                    IsBusy = false;
                }
                // Contains matches .pdf anywhere in the URL, query string included; the web view
                // stays on its page and the file opens outside the app.
                if (eventArgs.Url.Contains(".pdf"))
                {
                    eventArgs.Cancel = true;
                    await Launcher.OpenAsync(eventArgs.Url);
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatingCubiertas", ex);
                IsBusy = false;
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
        }

        /// <summary>
        /// IsBusy is cleared both inside the try and in finally, so it ends false even if the
        /// tracking call throws.
        /// </summary>
        public async void WebViewNavigated(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatedCubiertas");
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatedCubiertas", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
