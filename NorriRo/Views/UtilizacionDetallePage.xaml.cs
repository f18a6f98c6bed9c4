/*
 * Wraps the received claim collection in a view model set as the binding context, which the list
 * binds to, then collapses every group once the native list control has loaded.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NorriRo.Models;
using NorriRo.Utils;
using NorriRo.ViewModels;

using Plugin.Fingerprint.Abstractions;

namespace NorriRo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UtilizacionDetallePage	: ContentPage
	{
		public UtilizacionDetallePage (ObservableCollection<UtilizationDetails> utilizationDetails)
		{
			InitializeComponent ();

            BindingContext = new UtilizacionDetallesViewModel(utilizationDetails);
		}

        void listViewUtil_NativeControlLoaded(object sender, EventArgs e)
        {
            // Runs on NativeControlLoaded, so the member and claim-type groups open collapsed.
            listViewUtil.GetDataView().CollapseAll();
        }
	}
}
