/*
 * Code-behind that builds the biometric and e-mail settings view from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Configuraciones : ContentView
    {
        public Configuraciones()
        {
            InitializeComponent();
        }
    }
}
