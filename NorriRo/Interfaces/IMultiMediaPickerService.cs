using System.Collections.Generic;
using System.Threading.Tasks;
using NorriRo.Models.Helpers.MediaPicker;

namespace NorriRo.Interfaces
{
    /// <summary>Lets the user pick several photos of the device's gallery.</summary>
    public interface IMultiMediaPickerService
    {
        Task<IList<MediaFile>> PickPhotosAsync();
    }
}
