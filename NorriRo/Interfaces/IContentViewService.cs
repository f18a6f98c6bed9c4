using Xamarin.Forms;

namespace NorriRo.Interfaces
{
    /// <summary>Renders a view on screen into the bytes of an image.</summary>
    public interface IContentViewService
    {
        byte[] ConvertContentView(ContentView view);
    }
}
