// Stand-in of the health plan's SOAP proxy server, for running and testing the app on this machine.
// It answers the SOAP 1.1 call DoRequest(parameters, methodName, version, key) that
// NorriRo/Helpers/SoapService.cs posts, on any path, with DoRequestResult holding the text
// that Models/Tools.cs parses. A failure the app cannot read as JSON comes back as a soap:Fault.
using System.Text;
using System.Xml.Linq;

public static class ProxyServer
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Service = "http://tempuri.org/";

    /// <summary>Where each call is reported ("method: outcome"); null keeps the server quiet.</summary>
    public static Action<string> Log { get; set; }

    /// <summary>
    /// Loads the data file, starts listening on the scheme, host and port of url (any path in url
    /// is dropped: every path is served) and returns the running app. Changes stay in memory.
    /// </summary>
    public static WebApplication Start(string url, string dataFile)
    {
        var service = new ProxyMethods(Store.Load(dataFile));
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(new Uri(url).GetLeftPart(UriPartial.Authority) + "/");
        var app = builder.Build();
        app.MapPost("/{**path}", async (HttpContext context) =>
        {
            var text = await new StreamReader(context.Request.Body, Encoding.UTF8).ReadToEndAsync();
            var (status, reply) = Handle(service, text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(reply);
        });
        app.Start();
        return app;
    }

    static (int, string) Handle(ProxyMethods service, string text)
    {
        string method = null;
        try
        {
            var call = XDocument.Parse(text).Descendants(Service + "DoRequest").FirstOrDefault()
                ?? throw new ProxyFault("No DoRequest element in the SOAP body.");
            method = (string)call.Element(Service + "methodName") ?? throw new ProxyFault("methodName is missing.");
            var result = service.Run(method.Trim(), (string)call.Element(Service + "parameters") ?? "");
            Log?.Invoke($"{method}: {(result.Length > 120 ? result[..120] + "..." : result)}");
            return (200, Envelope(new XElement(Service + "DoRequestResponse",
                new XElement(Service + "DoRequestResult", result))));
        }
        catch (Exception e)
        {
            Log?.Invoke($"{method ?? "?"}: fault: {e.Message}");
            return (500, Envelope(new XElement(Soap + "Fault",
                new XElement("faultcode", e is ProxyFault ? "soap:Client" : "soap:Server"),
                new XElement("faultstring", e.Message))));
        }
    }

    static string Envelope(XElement content) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
        new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
            new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting);
}

/// <summary>A request the server refuses with a soap:Fault (the client then gets an exception).</summary>
class ProxyFault(string message) : Exception(message);
