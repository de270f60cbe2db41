// Plain stand-in for the ZPL renderer BinaryKits.Zpl.Viewer (not served by the registry): only the
// members 030 ZplViewModel and 037 BinarKitsProvider call. It splits the code into labels
// (^XA ... ^XZ), keeps the field origins (^FO / ^FT), text data (^FD) and boxes (^GB), and draws the
// label area at the requested size and density with those texts and boxes on it, as a PNG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BinaryKits.Zpl.Label;
using BinaryKits.Zpl.Viewer.ElementDrawers;
using BinaryKits.Zpl.Viewer.Models;
using SkiaSharp;

namespace BinaryKits.Zpl.Label
{
    /// <summary>One drawable element of a label; positions in dots.</summary>
    public abstract class ZplElementBase
    {
        public int PositionX { get; set; }

        public int PositionY { get; set; }
    }

    public class ZplTextField : ZplElementBase
    {
        public string Text { get; set; }

        public int FontHeight { get; set; } = 20;
    }

    public class ZplGraphicBox : ZplElementBase
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int BorderThickness { get; set; } = 1;
    }
}

namespace BinaryKits.Zpl.Viewer.Models
{
    public class LabelInfo
    {
        public ZplElementBase[] ZplElements { get; set; } = Array.Empty<ZplElementBase>();
    }

    public class AnalyzeInfo
    {
        public LabelInfo[] LabelInfos { get; set; } = Array.Empty<LabelInfo>();

        public string[] UnknownCommands { get; set; } = Array.Empty<string>();
    }
}

namespace BinaryKits.Zpl.Viewer.ElementDrawers
{
    public class DrawerOptions
    {
        public SKEncodedImageFormat RenderFormat { get; set; } = SKEncodedImageFormat.Png;

        /// <summary>Encoder quality, 0-100 (PNG ignores it).</summary>
        public int RenderQuality { get; set; } = 80;
    }
}

namespace BinaryKits.Zpl.Viewer
{
    /// <summary>Where stored formats and graphics would be kept; this stand-in keeps none.</summary>
    public interface IPrinterStorage
    {
    }

    public class PrinterStorage : IPrinterStorage
    {
    }

    public class ZplAnalyzer
    {
        private readonly IPrinterStorage _printerStorage;

        public ZplAnalyzer(IPrinterStorage printerStorage)
        {
            _printerStorage = printerStorage;
        }

        public AnalyzeInfo Analyze(string zplData)
        {
            var labels = new List<LabelInfo>();
            var unknown = new List<string>();
            foreach (Match label in Regex.Matches(zplData ?? string.Empty, @"\^XA(.*?)\^XZ", RegexOptions.Singleline))
            {
                var elements = new List<ZplElementBase>();
                int x = 0, y = 0, fontHeight = 20;
                foreach (var raw in Regex.Split(label.Groups[1].Value, @"(?=[\^~])"))
                {
                    var command = raw.Replace("\r", string.Empty).Replace("\n", string.Empty);
                    if (command.Length < 3)
                        continue;
                    var code = command.Substring(0, 3).ToUpperInvariant();
                    var args = command.Substring(3).Split(',');
                    // Only ^FO, ^FT, ^CF, ^A0, ^FD and ^GB are read here, and every other command,
                    // barcodes and other fonts included, is dropped without a trace;
                    // BinaryKits.Zpl.Viewer parses many more. ^FT is also taken as a top-left
                    // origin like ^FO, although in ZPL it places the field by its baseline.
                    switch (code)
                    {
                        case "^FO":
                        case "^FT":
                            x = Number(args, 0, 0);
                            y = Number(args, 1, 0);
                            break;
                        case "^CF":
                            fontHeight = Number(args, 1, fontHeight);
                            break;
                        case "^A0":
                            fontHeight = Number(args, 1, fontHeight);
                            break;
                        case "^FD":
                            elements.Add(new ZplTextField { PositionX = x, PositionY = y, Text = command.Substring(3), FontHeight = fontHeight });
                            break;
                        case "^GB":
                            elements.Add(new ZplGraphicBox
                            {
                                PositionX = x,
                                PositionY = y,
                                Width = Number(args, 0, 1),
                                Height = Number(args, 1, 1),
                                BorderThickness = Number(args, 2, 1)
                            });
                            break;
                    }
                }

                labels.Add(new LabelInfo { ZplElements = elements.ToArray() });
            }

            // UnknownCommands is always empty in this stub, unlike BinaryKits.Zpl.Viewer, which
            // lists the commands it could not parse there.
            return new AnalyzeInfo { LabelInfos = labels.ToArray(), UnknownCommands = unknown.ToArray() };
        }

        private static int Number(string[] args, int index, int fallback) =>
            args.Length > index && int.TryParse(args[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
                ? value
                : fallback;
    }

    public class ZplElementDrawer
    {
        private readonly IPrinterStorage _printerStorage;
        private readonly DrawerOptions _drawerOptions;

        public ZplElementDrawer(IPrinterStorage printerStorage, DrawerOptions drawerOptions = null)
        {
            _printerStorage = printerStorage;
            _drawerOptions = drawerOptions ?? new DrawerOptions();
        }

        /// <summary>Draws the label area (width and height in millimetres) at the density in dots per millimetre.</summary>
        public byte[] Draw(IEnumerable<ZplElementBase> elements, double labelWidth = 101.6, double labelHeight = 152.4, int printDensityDpmm = 8)
        {
            var width = Math.Max(1, (int)Math.Round(labelWidth * printDensityDpmm));
            var height = Math.Max(1, (int)Math.Round(labelHeight * printDensityDpmm));
            using var surface = SKSurface.Create(new SKImageInfo(width, height));
            var canvas = surface.Canvas;
            canvas.Clear(SKColors.White);
            using var stroke = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Stroke, IsAntialias = false };
            using var fill = new SKPaint { Color = SKColors.Black, IsAntialias = true };
            foreach (var element in elements ?? Enumerable.Empty<ZplElementBase>())
            {
                switch (element)
                {
                    case ZplGraphicBox box:
                        stroke.StrokeWidth = Math.Max(1, box.BorderThickness);
                        var half = stroke.StrokeWidth / 2;
                        canvas.DrawRect(box.PositionX + half, box.PositionY + half,
                            Math.Max(0, box.Width - stroke.StrokeWidth), Math.Max(0, box.Height - stroke.StrokeWidth), stroke);
                        break;
                    case ZplTextField text:
                        // The text is drawn with the default typeface at FontHeight dots, so it
                        // does not match printer font shapes or widths.
                        using (var font = new SKFont(SKTypeface.Default, text.FontHeight))
                            canvas.DrawText(text.Text ?? string.Empty, text.PositionX, text.PositionY + text.FontHeight, font, fill);
                        break;
                }
            }

            using var image = surface.Snapshot();
            using var data = image.Encode(_drawerOptions.RenderFormat, _drawerOptions.RenderQuality);
            return data.ToArray();
        }
    }
}
