/*
 * Code-behind for a XAML-compiled content view; it only loads its markup and has no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views.Profile.PreAutos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SometerPhotoContentView : ContentView
    {
        public SometerPhotoContentView()
        {
            InitializeComponent();
        }
    }
}
