// Stand-in on localhost for the Labelary web service (a public host the tests may not reach).
// POST /v1/printers/{density}dpmm/labels/{width}x{height}/{index}/ with ZPL as the body answers with
// the PNG of that label (index from 0), drawn by the BinaryKits.Zpl stand-in at the asked size in
// inches and density; 404 when the code holds no such label, 400 on a malformed route.
// Start: dotnet run --project stubs/LabelaryService -- --urls http://localhost:5092
// and set labelary_FORCE_Url to http://localhost:5092/v1/printers/8dpmm/labels/4x6/0/
using System.Globalization;
using System.Net;
using BinaryKits.Zpl.Viewer;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

app.MapGet("/", () => "Labelary stand-in: POST ZPL to /v1/printers/{n}dpmm/labels/{w}x{h}/{index}/");

app.MapPost("/v1/printers/{density}/labels/{size}/{index:int}", async (string density, string size, int index, HttpRequest request) =>
{
    if (!density.EndsWith("dpmm") || !int.TryParse(density[..^4], out var dpmm) || dpmm <= 0)
        return Results.BadRequest($"ERROR: Invalid density '{density}'");
    var parts = size.Split('x');
    if (parts.Length != 2 ||
        !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var widthInches) ||
        !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var heightInches) ||
        widthInches <= 0 || heightInches <= 0)
        return Results.BadRequest($"ERROR: Invalid label size '{size}'");

    using var reader = new StreamReader(request.Body);
    var zpl = await reader.ReadToEndAsync();
    // A form post carries the code URL-encoded, as the real service accepts it.
    if (request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true && zpl.Contains('%'))
        zpl = WebUtility.UrlDecode(zpl);

    var storage = new PrinterStorage();
    var labels = new ZplAnalyzer(storage).Analyze(zpl).LabelInfos;
    if (index < 0 || index >= labels.Length)
        return Results.NotFound($"ERROR: Label index {index} not found ({labels.Length} labels)");

    var png = new ZplElementDrawer(storage).Draw(labels[index].ZplElements, widthInches * 25.4, heightInches * 25.4, dpmm);
    return Results.File(png, "image/png");
});

app.Run();
