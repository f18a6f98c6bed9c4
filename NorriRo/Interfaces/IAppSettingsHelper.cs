namespace NorriRo.Interfaces
{
    /// <summary>Opens the device's settings page of this app.</summary>
    public interface IAppSettingsHelper
    {
        void OpenAppSettings();
    }
}
