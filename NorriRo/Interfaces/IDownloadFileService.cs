namespace NorriRo.Interfaces
{
    /// <summary>Saves bytes as a file of the device and returns its path, or null when it could not.</summary>
    public interface IDownloadFileService
    {
        string DownloadFile(string fileName, byte[] data);
    }
}
