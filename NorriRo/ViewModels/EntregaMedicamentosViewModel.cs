/*
 * Shows the medicine delivery portal in a WebView and steers its navigation. Each navigation start
 * sets IsBusy. Blank pages are cancelled, and PDF links are cancelled in the WebView and opened by
 * the device instead. WebViewNavigated clears IsBusy once a page finishes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class EntregaMedicamentosViewModel : BaseViewModel
    {
        public string _linkEntregaMedicamentos;
        public string LinkEntregaMedicamentos
        {
            get
            {
                return _linkEntregaMedicamentos;
            }
            set
            {
                SetProperty(ref _linkEntregaMedicamentos, value, nameof(LinkEntregaMedicamentos));
            }
        }

        public EntregaMedicamentosViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            // The WebView's starting address is bound to this value.
            LinkEntregaMedicamentos = "https://www.aliviahomedelivery.com/";
        }

        public ICommand WebViewNavigatingCommand => new Command(async (eventArgs) => await WebViewNavigating(eventArgs));

        public ICommand WebViewNavigatedCommand => new Command(WebViewNavigated);

        /// <summary>
        /// The two checks are independent, so a URL matching both is cancelled and still launched.
        /// Each cancelling branch clears IsBusy itself rather than waiting for WebViewNavigated.
        /// </summary>
        public async Task WebViewNavigating(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatingEntregaMedicamentos");
                IsBusy = true;
                var args = value as WebNavigatingEventArgs;

                if (args.Url.Contains("about:blank"))
                {
                    args.Cancel = true;
                    IsBusy = false;
                }
                if (args.Url.Contains(".pdf"))
                {
                    args.Cancel = true;
                    // Launcher opens the PDF address with the device's default handler, outside
                    // the WebView.
                    await Launcher.OpenAsync(args.Url);
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatingEntregaMedicamentos", ex);
                IsBusy = false;
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
        }

        public async void WebViewNavigated(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatedEntregaMedicamentos");
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatedEntregaMedicamentos", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy even if the tracking call throws.
                IsBusy = false;
            }
        }
    }
}
