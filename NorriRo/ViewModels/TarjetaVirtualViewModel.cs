/*
 * Holds the data the virtual card view binds to: the card returned by the proxy and the two group
 * flags, which ProfileViewModel sets as opposites to choose the card layout.
 */
using NorriRo.Models;

namespace NorriRo.ViewModels
{
    public class TarjetaVirtualViewModel : BaseViewModel
    {
        #region Attributes
        private VirtualCard _virtualCard;
        public VirtualCard VirtualCard { get => _virtualCard; set => SetProperty(ref _virtualCard, value); }

        private bool _isQUAMEMEXGroup;
        public bool IsQUAMEMEXGroup { get => _isQUAMEMEXGroup; set => SetProperty(ref _isQUAMEMEXGroup, value); }

        private bool _isRegularGroup;
        public bool IsRegularGroup { get => _isRegularGroup; set => SetProperty(ref _isRegularGroup, value); }
        #endregion
    }
}
