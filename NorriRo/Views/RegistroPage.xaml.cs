/*
 * Code-behind for the sign-up slides: it creates the view model, exposes it through the shared
 * BindingContextHelper that the slide fields bind to, and moves to the next slide when a
 * NextEntryBehavior sends NextSlideAction.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NorriRo.ViewModels;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

using Telerik.XamarinForms.Primitives;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroPage : ContentPage
    {
        public RegistroPage(INavigationService navigationService, IDisplayAlertService displayAlert)
        {
            InitializeComponent();

            BindingContext = new RegistroViewModel(navigationService, displayAlert);

            // The slide contents bind through this helper rather than the page, so it must point
            // at this view model.
            BindingContextHelper.Current.BindingContext = this.BindingContext;

            MessagingCenter.Subscribe<Behaviors.NextEntryBehavior>(this, "NextSlideAction", (sender) => NextSlide());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext != null)
            {
                await (BindingContext as RegistroViewModel).InitializeData();
            }

            // Set again on each appearance so the helper refers to this page.
            BindingContextHelper.Current.BindingContext = this.BindingContext;
        }

        void NextSlide()
        {
            // Runs when the NextSlideAction message arrives.
            RegisterSlideView.SelectedIndex++;
        }
    }
}
