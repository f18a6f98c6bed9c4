/*
 * Code-behind for a landscape card view whose layout and bindings are declared in its compiled
 * XAML.
 */
using System.CodeDom.Compiler;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandscapeTarjetaVirtualView : ContentView
    {
        public LandscapeTarjetaVirtualView()
        {
            // Builds the XAML-declared grid and both card views; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
