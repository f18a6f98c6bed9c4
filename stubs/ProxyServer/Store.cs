// Stand-in of the health plan's SOAP proxy server, for running and testing the app on this machine.
// The data of data.json held in memory as JSON nodes, one array per table, with small helpers to
// read fields and build the replies the app's Models/Tools.cs expects.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

class Store
{
    readonly JsonObject root;
    Store(JsonObject root) => this.root = root;

    public static Store Load(string dataFile) =>
        new Store(JsonNode.Parse(File.ReadAllText(dataFile), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) as JsonObject
            ?? throw new InvalidDataException($"{dataFile} is not a JSON object."));

    /// <summary>The table of that name, created empty when the data file lacks it.</summary>
    public JsonArray this[string table] => root[table] as JsonArray ?? (JsonArray)(root[table] = new JsonArray());

    public IEnumerable<JsonObject> Rows(string table) => this[table].OfType<JsonObject>();

    /// <summary>One more than the largest value of the key field in the table.</summary>
    public long NextId(string table, string key) => Rows(table).Select(r => Json.L(r, key)).DefaultIfEmpty(0).Max() + 1;
}

static class Json
{
    static readonly JsonSerializerOptions Options = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>The field as text (numbers as their JSON text), or null when absent.</summary>
    public static string S(JsonNode n, string key) =>
        n?[key] is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;

    public static long L(JsonNode n, string key) =>
        long.TryParse(S(n, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : 0;

    public static bool B(JsonNode n, string key) => n?[key] is JsonValue v && v.TryGetValue<bool>(out var b) && b;

    public static bool Blank(string s) => string.IsNullOrWhiteSpace(s);

    public static bool Same(string a, string b) =>
        a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    public static JsonObject Parse(string text)
    {
        try { return JsonNode.Parse(text) as JsonObject; }
        catch (JsonException) { return null; }
    }

    public static string Now() => DateTime.Now.ToString("s", CultureInfo.InvariantCulture);

    public static DateTime? Date(string text, string format = "MM/dd/yyyy") =>
        DateTime.TryParseExact(text?.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    public static JsonObject Copy(JsonObject o, params string[] without)
    {
        var copy = (JsonObject)o.DeepClone();
        foreach (var key in without) copy.Remove(key);
        return copy;
    }

    public static string Text(JsonNode n) => n.ToJsonString(Options);

    /// <summary>The WebServiceResponse&lt;T&gt; that consumeProxy reads: body, message, successful.</summary>
    public static string Ok(IEnumerable<JsonNode> body, string message = "OK") => Text(new JsonObject
    {
        ["body"] = new JsonArray(body.Select(b => b.DeepClone()).ToArray()),
        ["message"] = message,
        ["successful"] = true
    });

    public static string Ok(JsonNode one, string message = "OK") => Ok(new[] { one }, message);

    public static string Fail(string message) => Text(new JsonObject
    {
        ["body"] = new JsonArray(),
        ["message"] = message,
        ["successful"] = false
    });
}
