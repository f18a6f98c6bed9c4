/*
 * The application: registers the app's own client of the proxy web service, starts analytics and
 * shows MainPage, the menu beside the home page.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using NorriRo.Helpers;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Views;
using Xamarin.Forms;

namespace NorriRo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            AppCenter.Start(Constants.AppCenterKey, typeof(Analytics));
            DependencyService.Register<ISoapService, SoapService>();
            MainPage = new MainPage();
        }
    }
}
