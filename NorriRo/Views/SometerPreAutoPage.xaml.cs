/*
 * Runs a three-slide pre-authorization wizard: the constructor loads the view model, shares it
 * through the binding helper, and advances slides on entry messages.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorriRo.Behaviors;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using NorriRo.ViewModels;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SometerPreAutoPage : ContentPage
    {
        #region Constructors

        public SometerPreAutoPage(INavigationService navigationService, IDisplayAlertService displayAlert, ObservableCollection<InformixMemberDetail> currentMemberDetail)
        {
            InitializeComponent();

            BindingContext = new SometerPreAutoViewModel(navigationService, displayAlert);
            (BindingContext as SometerPreAutoViewModel).InitializeData(currentMemberDetail);

            // The slide bindings use BindingContextHelper.Current as their source, so they resolve
            // only after this is set.
            BindingContextHelper.Current.BindingContext = BindingContext;

            // The XAML attaches NextEntryBehavior to the phone and fax entries, so these messages
            // come from those fields.
            MessagingCenter.Subscribe<NextEntryBehavior>(this, "NextSlideAction", (sender) =>
            {
                NextSlide();
            });
        }

        #endregion

        #region Methods

        private void NextSlide()
        {
            // From slide 0 (subscriber), this selects slide 1 (request details).
            PreAutoSlideView.SelectedIndex = PreAutoSlideView.SelectedIndex + 1;
        }

        #endregion
    }
}
