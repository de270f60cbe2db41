using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Assets;
using SkiaSharp;
using Svg.Skia;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QUADARIO.Module.Common;

public class BitmapAssetValueConverter : IBitmapAssetValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        List<string> assembliesToSearch = new() { typeof(AssetsPaths).Assembly.GetName().Name! };
        // Values that are not strings, and targets that cannot hold a Bitmap, go straight to the
        // exception at the end.
        if (value is string rawUri && targetType.IsAssignableFrom(typeof(Bitmap)))
        {
            if (rawUri.StartsWith("avares://"))
            {
                Uri uri = new(rawUri);
                if (AssetLoader.Exists(uri))
                {
                    return OpenAsset(uri);
                }

                // An explicit avares URI that does not exist throws here and never reaches the
                // relative search or the fallback image.
                throw new NotSupportedException(rawUri);
            }

            if (SearchForAssetInAssemblies(assembliesToSearch, rawUri, out var asset))
                return asset;

            if (SearchForAssetInAssemblies(assembliesToSearch, rawUri.ToUpper(), out var upperCaseAsset))
                return upperCaseAsset;

            if (SearchForAssetInAssemblies(assembliesToSearch, rawUri.ToLower(), out var lowerCaseAsset))
                return lowerCaseAsset;

            if (SearchForAssetInAssemblies(assembliesToSearch, "XMark.png", out var fallbackAsset))
                return fallbackAsset;
        }

        throw new NotSupportedException(value?.ToString() ?? "null");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private static bool SearchForAssetInAssemblies(List<string> assembliesToSearch, string rawUri, out object asset)
    {
        foreach (var assemblyName in assembliesToSearch)
        {
            Uri assetUri = new($"avares://{assemblyName}/Assets/{rawUri}");
            if (AssetLoader.Exists(assetUri))
            {
                asset = OpenAsset(assetUri);
                return true;
            }
            assetUri = new Uri($"avares://{assemblyName}/Assets/{rawUri}.jpg");
            if (AssetLoader.Exists(assetUri))
            {
                asset = OpenAsset(assetUri);
                return true;
            }
            assetUri = new Uri($"avares://{assemblyName}/Assets/{rawUri}.png");
            if (AssetLoader.Exists(assetUri))
            {
                asset = OpenAsset(assetUri);
                return true;
            }
            assetUri = new Uri($"avares://{assemblyName}/Assets/{rawUri}.svg");
            if (AssetLoader.Exists(assetUri))
            {
                asset = OpenAsset(assetUri);
                return true;
            }
        }
        asset = null!;
        return false;
    }

    private static object OpenAsset(Uri uri)
    {
        // Bitmap decodes raster images only, so an .svg asset is drawn to PNG first.
        if (uri.AbsolutePath.EndsWith(".svg"))
        {
            using var svg = new SKSvg();
            svg.Load(AssetLoader.Open(uri));
            var png = new MemoryStream();
            svg.Save(png, SKColors.Transparent);
            // Rewinding is needed because Save leaves the stream at its end, and Bitmap reads from
            // the current position.
            png.Position = 0;
            return new Bitmap(png);
        }

        return new Bitmap(AssetLoader.Open(uri));
    }
}
