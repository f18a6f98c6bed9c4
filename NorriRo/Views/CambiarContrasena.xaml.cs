/*
 * Loads a compiled XAML password-change form into a reusable content view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiarContraseña : ContentView
    {
		public CambiarContraseña()
		{
			// Creates the masked entries, button and busy indicator declared in the XAML.
			InitializeComponent();
		}
    }
}
