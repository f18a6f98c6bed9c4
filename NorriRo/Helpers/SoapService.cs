/*
 * The app's client of the proxy web service: posts one SOAP 1.1 DoRequest call to the address of
 * AppSettings.ProxyUrl and returns the text of its DoRequestResult.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using NorriRo.Interfaces;
using NorriRo.Resources;

namespace NorriRo.Helpers
{
    public class SoapService : ISoapService
    {
        /// <summary>
        /// The envelope is qualified with the SOAP 1.1 namespace and the method and its arguments
        /// with the service namespace.
        /// </summary>
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Service = "http://tempuri.org/";
        /// <summary>
        /// One HttpClient is shared by all calls instead of being made for each request.
        /// </summary>
        static readonly HttpClient Client = new HttpClient();

        public object DoRequest(string parameters, string methodName, string version, string key)
        {
            // The four arguments go in the order parameters, methodName, version, key; XElement
            // escapes their text, so reserved XML characters in parameters stay data.
            var envelope = new XDocument(
                new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body",
                        new XElement(Service + "DoRequest",
                            new XElement(Service + "parameters", parameters),
                            new XElement(Service + "methodName", methodName),
                            new XElement(Service + "version", version),
                            new XElement(Service + "key", key)))));
            // ProxyUrl is read on each call, so a change to the environment setting takes effect
            // on the next request.
            var request = new HttpRequestMessage(HttpMethod.Post, AppSettings.ProxyUrl)
            {
                Content = new StringContent(envelope.ToString(SaveOptions.DisableFormatting), Encoding.UTF8, "text/xml")
            };
            // SOAP 1.1 expects the SOAPAction value as a quoted string.
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/DoRequest\"");
            // The call waits on the reply synchronously, so the calling thread is held until the
            // service answers.
            using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
            {
                var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                // The HTTP status is not checked; any reply body is parsed as XML, and a body that
                // is not XML makes Parse throw.
                var reply = XDocument.Parse(text);
                var fault = reply.Descendants(Soap + "Fault").FirstOrDefault();
                // A SOAP fault becomes an exception carrying its faultstring, or "SOAP fault" when
                // it has none.
                if (fault != null)
                    throw new InvalidOperationException((string)fault.Element("faultstring") ?? "SOAP fault");
                // Single throws unless exactly one DoRequestResult is present; its text is
                // returned as a string typed as object.
                return (string)reply.Descendants(Service + "DoRequestResult").Single();
            }
        }
    }
}
