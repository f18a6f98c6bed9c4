/*
 * The proxy web service: one SOAP method that runs the named method with the caller's parameter
 * string and returns its result.
 */
namespace NorriRo.Interfaces
{
    public interface ISoapService
    {
        object DoRequest(string parameters, string methodName, string version, string key);
    }
}
