/*
 * Flips the card on tap. The handler turns the card container edge-on, swaps which of two overlaid
 * grids is visible, then finishes the turn. The container's RotationY records which face is
 * showing.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarjetaVirtualView : ContentView
    {

        public TarjetaVirtualView()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Función para girar tarjeta
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Any angle other than exactly 180, including 0, takes the flip-to-back branch.
            if (stackVirtualCard.RotationY != 180)
            {
                await stackVirtualCard.RotateYTo(90, 125, Easing.Linear);
                // The faces are swapped at 90 degrees, while the card is edge-on.
                gridFrontCard.IsVisible = false;
                gridBackCard.IsVisible = true;
                await stackVirtualCard.RotateYTo(180, 125, Easing.Linear);
            }
            else
            {
                // Each half-turn lasts 125 ms, so a full flip takes 250 ms.
                await stackVirtualCard.RotateYTo(90, 125, Easing.Linear);
                gridBackCard.IsVisible = false;
                gridFrontCard.IsVisible = true;
                await stackVirtualCard.RotateYTo(0, 125, Easing.Linear);

            }
        }
    }
}
