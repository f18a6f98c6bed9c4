/*
 * Code-behind for the pre-authorization detail page; the parameterless constructor only builds the
 * view, while the other also wraps the given record in a view model as binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NorriRo.Models;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetallePreAutosPage : ContentPage
    {
        public DetallePreAutosPage()
        {
            InitializeComponent();
        }

        public DetallePreAutosPage(InformixPreAuth preAuth)
        {
            InitializeComponent();
            // The XAML binds every header label and the service list through PreAuth on this
            // context, so without it they show nothing.
            BindingContext = new DetallesPreAutosViewModel(preAuth);
        }
    }
}
