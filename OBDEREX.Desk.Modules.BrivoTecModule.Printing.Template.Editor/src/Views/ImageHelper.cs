/*
 * Builds Avalonia bitmaps from an application asset opened with AssetLoader, from a byte array
 * wrapped in a MemoryStream, or from the body of an HTTP GET. The label view model passes its
 * rendered label bytes through the byte-array path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;

public static class ImageHelper
{
    [ExcludeFromCodeCoverage(Justification = "Not used in production code")]
    public static Bitmap? LoadFromResource(Uri resourceUri)
        => new(AssetLoader.Open(resourceUri));

    public static Bitmap? LoadFromBytes(byte[] data)
        => new(new MemoryStream(data));

    [ExcludeFromCodeCoverage(Justification = "Not used in production code")]
    public static async Task<Bitmap?> LoadFromWeb(Uri url)
    {
        using HttpClient client = new();

        try
        {
            HttpResponseMessage response = await client.GetAsync(url);

            // A non-success status throws HttpRequestException here, so it reaches the catch below
            // just like a network failure.
            response.EnsureSuccessStatusCode();

            byte[] data = await response.Content.ReadAsByteArrayAsync();

            return new Bitmap(new MemoryStream(data));
        }
        catch (HttpRequestException e)
        {
            // Only HTTP failures are caught; image data the Bitmap constructor rejects still
            // throws to the caller.
            Console.WriteLine($"An error occurred while downloading image '{url}' : {e.Message}");

            return default;
        }
    }
}
