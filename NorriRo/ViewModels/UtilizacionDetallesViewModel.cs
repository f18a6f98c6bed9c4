/*
 * Wraps a collection of utilization details for a details view; the constructor sets the property,
 * so bindings see the collection at once and changes to it raise property notifications.
 */
using System.Collections.ObjectModel;
using NorriRo.Models;

namespace NorriRo.ViewModels
{
    public class UtilizacionDetallesViewModel : BaseViewModel
    {
        #region Attributes
        private ObservableCollection<UtilizationDetails> _utilizationDetails;
        public ObservableCollection<UtilizationDetails> UtilizationDetails { get => _utilizationDetails; set => SetProperty(ref _utilizationDetails, value); }
        #endregion

        public UtilizacionDetallesViewModel(ObservableCollection<UtilizationDetails> utilizationDetails)
        {
            UtilizationDetails = utilizationDetails;
        }
    }
}
