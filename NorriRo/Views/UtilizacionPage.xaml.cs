/*
 * Code-behind that only loads the compiled XAML, where the layout, bindings and commands are
 * defined.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UtilizacionPage : ContentView
    {
        public UtilizacionPage()
        {
            // Builds the XAML element tree; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
