using System.Xml;
using Microsoft.Win32;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

public static class SignatureHelper
{
    private const string RegistryPath = @"SOFTWARE\Classes\ezd";

    /// <summary>
    /// Set by each new session; the signing library calls it when a token asks for its PIN.
    /// </summary>
    public static Func<string> GetCardPin { get; set; }

    /// <summary>
    /// Removes the XML-DSig Signature elements from the document.
    /// </summary>
    public static void RemoveSignature(ref XmlDocument doc)
    {
        var nodes = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#").Cast<XmlNode>().ToList();
        foreach (var node in nodes)
        {
            node.ParentNode?.RemoveChild(node);
        }
    }

    /// <summary>
    /// Reads a value under HKCU\SOFTWARE\Classes\ezd; there is no registry off Windows, so nothing
    /// is found there.
    /// </summary>
    public static string ReadFromRegistry(string name)
    {
        if (!OperatingSystem.IsWindows())
            return null;

        using var key = Registry.CurrentUser.OpenSubKey(RegistryPath);
        return key?.GetValue(name)?.ToString();
    }

    public static bool WriteToRegistry(string name, string value)
    {
        if (!OperatingSystem.IsWindows())
            return false;

        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(RegistryPath);
            key.SetValue(name, value);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
