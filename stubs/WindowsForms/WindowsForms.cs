// Plain stand-in for the Windows desktop host that 008 (SystemWin) calls, which these Linux machines
// lack: the primary screen's work area, a message box that writes to the error output, and the
// installed-printer list read from the spooler stand-in's folder (one sub-folder per printer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace System.Windows.Forms
{
    public enum MessageBoxButtons { OK, OKCancel, YesNo }

    public enum MessageBoxIcon { None, Error, Warning, Information }

    public enum DialogResult { None, OK, Cancel, Yes, No }

    public sealed class Screen
    {
        /// <summary>The work area comes from OBDEREX_SCREEN (WIDTHxHEIGHT), else 1920x1080.</summary>
        public static Screen PrimaryScreen { get; } = new();

        public Rectangle WorkingArea
        {
            get
            {
                var size = (Environment.GetEnvironmentVariable("OBDEREX_SCREEN") ?? "1920x1080").Split('x');
                return new Rectangle(0, 0, int.Parse(size[0]), int.Parse(size[1]));
            }
        }
    }

    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine($"[{icon}] {caption}: {text}");
            return DialogResult.OK;
        }
    }
}

namespace System.Drawing.Printing
{
    public class PrinterSettings
    {
        /// <summary>
        /// The spooler stand-in's folder: OBDEREX_PRINTERS_DIR, else ~/.local/share/OBDEREX.Desk/Printers.
        /// </summary>
        public static string PrintersDirectory =>
            Environment.GetEnvironmentVariable("OBDEREX_PRINTERS_DIR") is { Length: > 0 } dir ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "OBDEREX.Desk", "Printers");

        public static StringCollection InstalledPrinters =>
            new(Directory.Exists(PrintersDirectory)
                ? Directory.GetDirectories(PrintersDirectory).Select(Path.GetFileName).OrderBy(x => x).ToArray()
                : []);

        /// <summary>The default printer: the spooler stand-in marks none, so the first installed one, else empty.</summary>
        public string PrinterName { get; set; } = InstalledPrinters.Count > 0 ? InstalledPrinters[0] : string.Empty;

        public class StringCollection(string[] items) : IEnumerable
        {
            public int Count => items.Length;

            public string this[int index] => items[index];

            public IEnumerator GetEnumerator() => items.GetEnumerator();
        }
    }
}
