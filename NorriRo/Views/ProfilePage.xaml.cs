/*
 * Builds the profile page's view model and a centered modal popup that shows the card in
 * landscape, then opens or closes that popup as the page's size changes. The constructor sets the
 * view model before calling initializeControls, which creates the popup before its first await, so
 * the popup exists by the time the constructor returns. Its content and card binding are attached
 * only after the view model's data loads. OnAppearing reloads the data each time the page shows
 * and then hands the view model to a shared helper.
 */
using System;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Interfaces;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Last handled size. Starting at 0 makes the first non-zero allocation count as a change.
        /// </summary>
        double width = 0;
        double height = 0;

        RadPopup cardPopUp { get; set; }

        public ProfilePage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();

            BindingContext = new ProfileViewModel(navigationService, displayAlert);

            initializeControls();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if(BindingContext != null)
            {
                await(BindingContext as ProfileViewModel).InitializeData();
            }

            Models.Helpers.BindingContextHelper.Current.BindingContext = BindingContext;
        }

        public async void initializeControls()
        {
            cardPopUp = new RadPopup()
            {
                Placement = PlacementMode.Center,
                IsModal = true,
                OutsideBackgroundColor = Color.FromHex("#000000"),
            };

            RadBorder popupBorder = new RadBorder()
            {
                CornerRadius = 15,
                Padding = 0,
                BackgroundColor = Color.WhiteSmoke,
            };

            if (BindingContext != null)
            {
                await (BindingContext as ProfileViewModel).InitializeData();
            }

            Models.Helpers.BindingContextHelper.Current.BindingContext = BindingContext;

            // Binds the border's context to the card view model, which the landscape card view set
            // below inherits.
            popupBorder.SetBinding(BindingContextProperty, new Binding { Source = BindingContext, Path = "TarjetaProfileViewModel" });

            popupBorder.Content = new LandscapeTarjetaVirtualView();

            cardPopUp.Content = popupBorder;

            // Recording the size here means OnSizeAllocated switches the popup only when a later
            // size differs from this one.
            width = Width;
            height = Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Example: a change from 400x800 to 800x400 opens the popup, and a repeated 800x400
            // does nothing.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
                // changed code orientation
                if (width > height)
                {
                    updateLandscapeLayout();
                }
                else
                {
                    updatePortraitLayout();
                }
            }
        }

        public void updateLandscapeLayout()
        {
            cardPopUp.IsOpen = true;
        }

        public void updatePortraitLayout()
        {
           
            cardPopUp.IsOpen = false;
        }
    }
}
