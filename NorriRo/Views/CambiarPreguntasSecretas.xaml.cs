/*
 * Code-behind for the security-question form; it only builds the XAML controls, whose bindings
 * read an externally assigned BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiarPreguntasSecretas : ContentView
    {
        public CambiarPreguntasSecretas()
        {
            // Creates the password entry, question pickers and busy indicator declared in the
            // XAML.
            InitializeComponent();
        }
    }
}
