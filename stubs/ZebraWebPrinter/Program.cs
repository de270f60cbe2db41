// Plain stand-in on localhost for a ZEBRA network printer's web pages (a device these machines lack).
// GET / answers 200 (the printer is up); POST /zpl with the form fields data, dev, oname, otype, prev
// stores the label under dev:oname and answers with the preview page whose img alt names the stored
// image ("R:UNKNOWN.PNG"); GET /png?dev=R&oname=UNKNOWN&otype=PNG returns that label drawn by the
// BinaryKits.Zpl stand-in at the printer's 8 dots/mm, sized by ^PW / ^LL (default 4x6 inches).
// Start: dotnet run --project stubs/ZebraWebPrinter -- --urls http://localhost:5091
// and set ZPL.Default.PrinterIp to 127.0.0.1:5091 (the program accepts digits only) and ZPL.Default.Timeout to 5000.
using System.Collections.Concurrent;
using System.Net;
using System.Text.RegularExpressions;
using BinaryKits.Zpl.Viewer;

const int Dpmm = 8;
var stored = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
var app = WebApplication.CreateBuilder(args).Build();

app.MapGet("/", () => Results.Content("<html><body><h1>ZEBRA stand-in</h1></body></html>", "text/html"));

app.MapPost("/zpl", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var data = form["data"].ToString();
    var dev = string.IsNullOrEmpty(form["dev"]) ? "R" : form["dev"].ToString();
    var oname = string.IsNullOrEmpty(form["oname"]) ? "UNKNOWN" : form["oname"].ToString();
    if (string.IsNullOrWhiteSpace(data))
        return Results.BadRequest("no data");
    stored[$"{dev}:{oname}"] = data;
    var alt = WebUtility.HtmlEncode($"{dev}:{oname}.PNG");
    return Results.Content(
        $"<html><body><div><img alt=\"{alt}\" src=\"/png?prev=Y&amp;dev={dev}&amp;oname={oname}&amp;otype=PNG\"></div></body></html>",
        "text/html");
});

app.MapGet("/png", (string dev, string oname) =>
{
    if (!stored.TryGetValue($"{dev}:{oname}", out var zpl))
        return Results.NotFound();
    var storage = new PrinterStorage();
    var labels = new ZplAnalyzer(storage).Analyze(zpl).LabelInfos;
    if (labels.Length == 0)
        return Results.NotFound();
    var width = Dots(zpl, "PW") ?? 4 * 25.4 * Dpmm;
    var height = Dots(zpl, "LL") ?? 6 * 25.4 * Dpmm;
    return Results.File(new ZplElementDrawer(storage).Draw(labels[0].ZplElements, width / Dpmm, height / Dpmm, Dpmm), "image/png");
});

app.Run();

static double? Dots(string zpl, string command)
{
    var match = Regex.Match(zpl, @"\^" + command + @"(\d+)");
    return match.Success ? double.Parse(match.Groups[1].Value) : null;
}
