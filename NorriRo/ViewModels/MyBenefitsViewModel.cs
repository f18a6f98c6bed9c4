/*
 * Shows the benefits portal in a WebView and steers its navigation. Navigation start marks the
 * view busy. Blank pages are cancelled, and links containing ".pdf" are cancelled in the WebView
 * and opened with the device's handler. WebViewNavigated clears IsBusy when a page has loaded.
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
    public class MyBenefitsViewModel : BaseViewModel
    {
        public string _linkMyBenefits;
        public string LinkMyBenefits
        {
            get
            {
                return _linkMyBenefits;
            }
            set
            {
                SetProperty(ref _linkMyBenefits, value, nameof(LinkMyBenefits));
            }
        }

        public MyBenefitsViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            // The WebView's starting address is bound to this value.
            LinkMyBenefits = "https://my.abarcahealth.com";
        }

        public ICommand WebViewNavigatingCommand => new Command(async (eventArgs) => await WebViewNavigating(eventArgs));

        public ICommand WebViewNavigatedCommand => new Command(WebViewNavigated);

        /// <summary>
        /// Both checks run on every navigation, so a URL matching both is cancelled and also
        /// launched. The cancelling branches reset IsBusy themselves, because the page load they
        /// stop is never completed.
        /// </summary>
        public async Task WebViewNavigating(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatingMyBenefits");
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
                    // Hands the PDF address to the device's default handler outside the WebView.
                    await Launcher.OpenAsync(args.Url);
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatingMyBenefits", ex);
                IsBusy = false;
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
        }

        public async void WebViewNavigated(object value)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("WebViewNavigatedMyBenefits");
                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("WebViewNavigatedMyBenefits", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy whatever the tracking call does.
                IsBusy = false;
            }
        }
    }
}
