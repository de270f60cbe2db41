/*
 * Implements ISystem for Windows by reading the primary screen's working area and the installed
 * printers, and by showing errors in a modal message box. The only state is the fixed Windows
 * type, so members can be called in any order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using OsSystemApi.Common;

namespace OsSystemApi.Win;

[ExcludeFromCodeCoverage]
public class SystemWin : ISystem
{
    public SystemType Type { get; } = SystemType.Windows;

    public double WorkAreaWidth => Screen.PrimaryScreen.WorkingArea.Width;
    public double WorkAreaHeight => Screen.PrimaryScreen.WorkingArea.Height;

    public List<string> GetPrinters()
    {
        var printerNames = new List<string>();
        // Null printer entries become empty strings, and Distinct then drops repeated names,
        // leaving at most one empty string.
        foreach (var item in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            printerNames.Add(item?.ToString() ?? string.Empty);

        return printerNames.Distinct().ToList();
    }
    
    public string GetDefaultPrinter()
    {
        // Takes the system default printer; returns null when none are
        // installed.
        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            return null;
        return new System.Drawing.Printing.PrinterSettings().PrinterName;
    }
    
    [ExcludeFromCodeCoverage]
    public void SendError(string message, params object[] args)
    {
        // A null args array is swapped for an empty one before formatting.
        MessageBox.Show(string.Format(message, args ?? []), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
