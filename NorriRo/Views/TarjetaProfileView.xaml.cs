/*
 * Code-behind that only loads the compiled XAML layout for the profile card view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TarjetaProfileView : ContentView
	{
		public TarjetaProfileView()
		{
			// Creates the controls and bindings declared in the XAML.
			InitializeComponent();
		}
	}
}
