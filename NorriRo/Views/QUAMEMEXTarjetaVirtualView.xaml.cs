/*
 * Flips the card on each tap, rotating its layout edge-on, swapping the front and back grids, then
 * completing the turn.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QUAMEMEXTarjetaVirtualView : ContentView
    {
        public QUAMEMEXTarjetaVirtualView()
        {
            InitializeComponent();
        }

        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Any angle other than exactly 180, including angles caught mid-animation, is treated
            // as the front showing.
            if (stackVirtualCard.RotationY != 180)
            {
                await stackVirtualCard.RotateYTo(90, 125, Easing.Linear);
                // Swapping at 90 degrees, while the card is edge-on, hides the change.
                gridFrontCard.IsVisible = false;
                gridBackCard.IsVisible = true;
                await stackVirtualCard.RotateYTo(180, 125, Easing.Linear);
            }
            else
            {
                await stackVirtualCard.RotateYTo(90, 125, Easing.Linear);
                gridBackCard.IsVisible = false;
                gridFrontCard.IsVisible = true;
                await stackVirtualCard.RotateYTo(0, 125, Easing.Linear);
            }
        }
    }
}
