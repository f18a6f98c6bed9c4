/*
 * Code-behind for a view whose pickers, buttons and spinner are declared and bound entirely in
 * XAML.
 */
using NorriRo.Models;
using NorriRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Helpers;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificacionesPage : ContentView
    {
        public CertificacionesPage()
        {
            // Builds the controls declared in XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
