// Stand-in of the health plan's SOAP proxy server, for running and testing the app on this machine.
// Usage: dotnet run [url]   (else NORRIRO_PROXY_URL, else http://localhost:5080/); stop with Ctrl+C.
var url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("NORRIRO_PROXY_URL") ?? "http://localhost:5080/";
var dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
ProxyServer.Log = Console.WriteLine;
var app = ProxyServer.Start(url, dataFile);
Console.WriteLine($"Proxy stand-in listening on {string.Join(", ", app.Urls)} (data: {dataFile})");
app.WaitForShutdown();
