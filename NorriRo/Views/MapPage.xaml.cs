/*
 * Code-behind for the location map: the constructor centers the map on a fixed region, and each
 * pin's info-window tap goes to the parent's FacilidadesViewModel along with the bindable
 * FacilidadesType.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using NorriRo.ViewModels;
using static NorriRo.ViewModels.FacilidadesViewModel;

namespace NorriRo.Views
{
    /// <summary>
    /// Map Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentView
    {

        /// <summary>
        /// Defaults to OFIC, so a tap still passes a type when the host never sets it.
        /// </summary>
        public static readonly BindableProperty FacilidadesTypeProperty =
            BindableProperty.Create("FacilidadesType", typeof(FacilidadesTypeEnum), typeof(MapPage), FacilidadesTypeEnum.OFIC);

        public FacilidadesTypeEnum FacilidadesType
        {
            get => (FacilidadesTypeEnum)GetValue(FacilidadesTypeProperty);

            set => SetValue(FacilidadesTypeProperty, value);
        }

        public MapPage()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates googleMap; the span covers 1.85
            // degrees of latitude and longitude.
            googleMap.MoveToRegion(new MapSpan(
                new Position(18.217933, -66.484617), 1.85, 1.85));
        }

        private async void Pin_InfoWindowClicked(object sender, PinClickedEventArgs e)
        {
            // Uses the parent's context, since this view's own context is the location list bound
            // to ItemsSource.
            await (Parent.BindingContext as FacilidadesViewModel)?.LocationSelected(sender, FacilidadesType);
        }
    }
}
