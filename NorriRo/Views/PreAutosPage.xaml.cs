/*
 * Loads the compiled XAML layout, whose button, list and item-tap behavior bind to commands and
 * properties on the BindingContext.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreAutosPage : ContentView
    {
        public PreAutosPage()
        {
            // Builds the button and RadListView; nothing from the XAML exists before this call.
            InitializeComponent();
        }
    }
}
