/*
 * The application: registers the app's own client of the proxy web service, starts analytics and
 * shows MainPage, the menu beside the home page.
 */
using NorriRo.Helpers;
using NorriRo.Interfaces;
using NorriRo.Views;
using Xamarin.Forms;

namespace NorriRo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            DependencyService.Register<ISoapService, SoapService>();
            MainPage = new MainPage();
        }
    }
}
