// Stand-in for BrivoTec's ICE file API (the REST endpoints named by 019's Endpointy resources), for
// runs and tests on localhost. Start:
//   dotnet run --project stubs/IceApi -- --urls http://localhost:5090 --data /tmp/ice-data
// The data folder holds the documents and the label / signing records (.json). A token is issued
// for one entry of the folder:
//   curl 'http://localhost:5090/stand-in/token?path=docs/umowa.txt'
// and the brivotec:// link carries it. Every API call is a POST with the client's RX / CX headers;
// a token this API did not issue gets 401, wrong headers 403.
//   POST /api/plik/kopia[/true]                 {Token}        -> {Name, Extension, Size, Content (base64)}
//   POST /api/plik/edycja                       {Token, File}  -> the document is replaced
//   POST /api/plik/edycja/strumieniem           multipart json + file -> the document is replaced
//   POST /api/plik/etykiety/kodyKreskowe[/zKodamiKreskowymi] {Token, ModelEtykiety} -> {EtykietyXml}
//   POST /api/plik/wydruk/...                   {Token, TypOperacji} -> {Token, TypOperacji, Wydruki}
//   POST /api/plik/podpisz/daneHurtowe          {Token} -> {Tokeny, NumerSeryjnyCertyfikatu, UrlSerweraTSA}
// Label records: a .json array of objects of strings (e.g. NumerRPW, kodKreskowy, NazwaNadawcy,
// DataWplywu); each object is one label. Signing records: {"Pliki": [...], "NumerSeryjnyCertyfikatu":
// "...", "UrlSerweraTSA": null}. An upload to a .p7b entry must be a PKCS#7 certificate bundle.
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Text.Json;
using System.Text.Json.Nodes;
using IceApi;

var builder = WebApplication.CreateBuilder(args);
var store = new IceStore(builder.Configuration["data"] ?? Path.Combine(Path.GetTempPath(), "ice-data"));
builder.Services.AddSingleton(store);
var app = builder.Build();
var log = app.Logger;
log.LogInformation("ICE API stand-in, data folder {Root}", store.Root);

var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = null };

app.MapGet("/stand-in/token", (string path) =>
{
    var token = store.Issue(path);
    log.LogInformation("Token {Token} for {Path}", token, path);
    return Results.Text(token);
});

// Reads the JSON body, checks the token and the RX / CX headers; yields the entry or an error.
async Task<(JsonObject? body, string? entry, IResult? error)> Authorize(HttpRequest request)
{
    JsonObject? body;
    try { body = (await JsonNode.ParseAsync(request.Body)) as JsonObject; }
    catch (JsonException) { return (null, null, Results.BadRequest("Niepoprawny JSON")); }
    return Check(body, request);
}

(JsonObject? body, string? entry, IResult? error) Check(JsonObject? body, HttpRequest request)
{
    var token = body?["Token"]?.GetValue<string>();
    var entry = store.Resolve(token);
    if (entry is null)
        return (body, null, Results.Text("Nieznany token", statusCode: 401));
    var headerError = store.CheckHeaders(token!, request.Headers["RX"], request.Headers["CX"]);
    if (headerError is not null)
        return (body, null, Results.Text(headerError, statusCode: 403));
    return (body, entry, null);
}

List<Dictionary<string, string>> ReadRecord(string entry) =>
    JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(entry)) ?? new();

async Task<IResult> Download(HttpRequest request)
{
    var (_, entry, error) = await Authorize(request);
    if (error is not null) return error;
    if (!File.Exists(entry)) return Results.NotFound("Brak pliku");
    var content = await File.ReadAllBytesAsync(entry!);
    log.LogInformation("Pobrano {Entry} ({Size} B)", entry, content.Length);
    return Results.Json(new
    {
        Name = Path.GetFileName(entry),
        Extension = Path.GetExtension(entry),
        Size = content.LongLength,
        Content = Convert.ToBase64String(content),
    }, json);
}

async Task<IResult> Save(string entry, byte[] content)
{
    if (entry.EndsWith(".p7b", StringComparison.OrdinalIgnoreCase))
    {
        var cms = new SignedCms();
        try { cms.Decode(content); }
        catch (CryptographicException) { return Results.BadRequest("Oczekiwano certyfikatu PKCS#7"); }
        if (cms.Certificates.Count == 0) return Results.BadRequest("PKCS#7 bez certyfikatu");
        foreach (var cert in cms.Certificates)
            log.LogInformation("Certyfikat {Subject} ({Serial})", cert.Subject, cert.SerialNumber);
    }
    Directory.CreateDirectory(Path.GetDirectoryName(entry)!);
    await File.WriteAllBytesAsync(entry, content);
    log.LogInformation("Zapisano {Entry} ({Size} B)", entry, content.Length);
    return Results.Json(new { UrlDoFileRepository = Path.GetRelativePath(store.Root, entry) }, json);
}

app.MapPost("/api/plik/kopia", Download);
app.MapPost("/api/plik/kopia/true", Download);

app.MapPost("/api/plik/edycja", async (HttpRequest request) =>
{
    var (body, entry, error) = await Authorize(request);
    if (error is not null) return error;
    var file = body!["File"]?.GetValue<string>();
    if (string.IsNullOrEmpty(file)) return Results.BadRequest("Brak pliku");
    byte[] content;
    try { content = Convert.FromBase64String(file); }
    catch (FormatException) { return Results.BadRequest("Plik nie jest w base64"); }
    return await Save(entry!, content);
});

app.MapPost("/api/plik/edycja/strumieniem", async (HttpRequest request) =>
{
    if (!request.HasFormContentType) return Results.BadRequest("Oczekiwano multipart/form-data");
    var form = await request.ReadFormAsync();
    var jsonPart = form.Files["json"];
    var filePart = form.Files["file"];
    if (jsonPart is null || filePart is null) return Results.BadRequest("Brak części json lub file");
    JsonObject? body;
    using (var reader = new StreamReader(jsonPart.OpenReadStream()))
    {
        try { body = JsonNode.Parse(await reader.ReadToEndAsync()) as JsonObject; }
        catch (JsonException) { return Results.BadRequest("Niepoprawny JSON"); }
    }
    var (_, entry, error) = Check(body, request);
    if (error is not null) return error;
    using var content = new MemoryStream();
    await filePart.CopyToAsync(content);
    return await Save(entry!, content.ToArray());
});

async Task<IResult> LabelXml(HttpRequest request)
{
    var (body, entry, error) = await Authorize(request);
    if (error is not null) return error;
    if (!File.Exists(entry)) return Results.NotFound("Brak danych etykiet");
    var model = body!["ModelEtykiety"]?.GetValue<string>() ?? "EPL";
    var labels = Labels.Build(ReadRecord(entry!), model);
    log.LogInformation("Etykiety {Model} x{Count} dla {Entry}", model, labels.Count, entry);
    return Results.Json(new { EtykietyXml = labels }, json);
}

app.MapPost("/api/plik/etykiety/kodyKreskowe", LabelXml);
app.MapPost("/api/plik/etykiety/kodyKreskowe/zKodamiKreskowymi", LabelXml);

app.MapPost("/api/plik/wydruk/{**rodzaj}", async (HttpRequest request) =>
{
    var (body, entry, error) = await Authorize(request);
    if (error is not null) return error;
    if (!File.Exists(entry)) return Results.NotFound("Brak danych wydruków");
    var typ = body!["TypOperacji"]?.GetValue<int>() ?? 0;
    var rows = ReadRecord(entry!);
    log.LogInformation("Dane wydruków typu {Typ} x{Count} dla {Entry}", typ, rows.Count, entry);
    return Results.Json(new { Token = body["Token"]!.GetValue<string>(), TypOperacji = typ, Wydruki = rows }, json);
});

app.MapPost("/api/plik/podpisz/daneHurtowe", async (HttpRequest request) =>
{
    var (_, entry, error) = await Authorize(request);
    if (error is not null) return error;
    if (!File.Exists(entry)) return Results.NotFound("Brak danych podpisu");
    var record = JsonNode.Parse(await File.ReadAllTextAsync(entry!))!.AsObject();
    var tokens = (record["Pliki"]?.AsArray() ?? new JsonArray())
        .Select(p => store.Issue(Path.GetRelativePath(store.Root, Path.Combine(Path.GetDirectoryName(entry)!, p!.GetValue<string>()))))
        .ToList();
    return Results.Json(new
    {
        Tokeny = tokens,
        NumerSeryjnyCertyfikatu = record["NumerSeryjnyCertyfikatu"]?.GetValue<string>(),
        UrlSerweraTSA = record["UrlSerweraTSA"]?.GetValue<string>(),
    }, json);
});

app.Run();

public partial class Program;
