/*
 * An extension method that packs an exception's stack trace, or its ToString when that trace is
 * null, plus a newline and the current call stack into one ASCII Base64 string.
 */
using Avalonia.Media.Imaging;
using System;
using System.Text;

namespace QUADARIO.Module.Common
{
    public static class HelpersClass
    {
        #region CustomExtensionMethodExpressions
        public static string EncodeToBase64(this Exception toEncode)
        {
            string current = Environment.StackTrace ?? string.Empty;
            return Convert.ToBase64String(Encoding.ASCII.GetBytes((toEncode?.StackTrace?.ToString() ?? toEncode?.ToString() ?? string.Empty) + Environment.NewLine + current));
        }
        #endregion
    }
}
