/*
 * Code-behind for a content view whose constructor only builds the controls declared in its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CambiarInformacionDemografica : ContentView
	{
		public CambiarInformacionDemografica ()
		{
			// Creates the entries, button and busy indicator before the view can be displayed.
			InitializeComponent ();
		}
	}
}
