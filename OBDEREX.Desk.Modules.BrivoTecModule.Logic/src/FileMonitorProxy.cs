/*
 * Turns startup arguments into an ArgumentyStartuResponse. The first argument is the protocol
 * link; its slash-split parts supply the token and the operation. The Base64 URL text is cut from
 * the raw link, decoded through ICommonMethods.DekodujBase64String and split on "*". The last
 * argument becomes the instance id. Each step logs, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic;

public class FileMonitorProxy : IFileMonitorProxy
{
    private readonly ICommonMethods _methods;
    private readonly ILogger _logger;
    /// <summary>
    /// Captured once when the type is first used, and used only to format URL error messages.
    /// </summary>
    private static readonly CultureInfo Info = CultureInfo.CurrentCulture;

    public FileMonitorProxy(ICommonMethods methods, ILogger logger)
    {
        _methods = methods ?? throw new ArgumentNullException(nameof(methods));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

    }
    public ArgumentyStartuResponse ParseArgumenty(IEnumerable<string> args)
    {
        _logger?.Information(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_WEJSCIE_INFO);
        var txtArgs = string.Join("|", args);
        _logger?.Verbose(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_WEJSCIE_POPRAWNOSC, txtArgs);
        if (args == null || !args.Any())
        {
            _logger?.Error(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_WEJSCIE_BRAK);
            throw new ArgumentNullException(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_WEJSCIE_BRAK);
        }

        _logger?.Verbose(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_WEJSCIE_ARGUMENTY_OK, txtArgs);
        _logger?.Debug(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_PARSOWANIE_INFO);
        // Only the first argument is parsed; it is split on both slash kinds with empty parts
        // removed, as in BrivoTecSessionFactory.Build.
        var arrArgs = args.First().Split(new[] {"/", "\\"}, StringSplitOptions.RemoveEmptyEntries);
        var txtSplitArgs = string.Join("|", arrArgs);
        _logger?.Verbose(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_PARSOWANIE_ODCZYT, txtSplitArgs);
        _logger?.Debug(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_PARSOWANIE_POPRAWNOSC, txtSplitArgs);
        if (arrArgs == null || !arrArgs.Any())
        {
            _logger?.Error(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_BRAK_ARGUMENTOW_APLIKACJI);
            throw new ArgumentException(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_BRAK_ARGUMENTOW_APLIKACJI);
        }

        _logger?.Verbose(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_PARSOWANIE_ARGUMENTY_OK, txtSplitArgs);
        _logger?.Debug(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_KONFIGURACJA_INFO);
        try
        {
            // Indexes 1 to 3 are read without a length check; fewer than four parts raise an
            // out-of-range exception, which is logged and rethrown. The Base64 part may hold "/"
            // itself, even at its end, so it is all the text between the token and the operation,
            // the last part.
            var operacja = Math.Max(3, arrArgs.Length - 1);
            var link = args.First().TrimEnd('/', '\\');
            // Searching for the token only after the scheme part keeps a match inside the scheme
            // from being used; the first slash after the token marks its end.
            var tokenEnd = link.IndexOfAny(new[] { '/', '\\' }, link.IndexOf(arrArgs[1], arrArgs[0].Length, StringComparison.Ordinal));
            var urls = OdtworzUrl(link[(tokenEnd + 1)..(link.Length - arrArgs[operacja].Length - 1)]);
            _logger?.Verbose(OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_ZAKONCZENIE_SUKCES);
            return new ArgumentyStartuResponse
            {
                Token = OdtworzToken(arrArgs[1]),
                Url = urls?[0],
                Proxy = urls != null && urls.Length == 2 ? urls[1] : null,
                RodzajOperacji = OdtworzTypOperacji(arrArgs[operacja]),
                FileMonitorIdInstancji = args.Last()
            };
        }
        catch (Exception ex)
        {
            _logger?.Error(ex, OpisyLogow.PROXY_PARSOWANIE_ARGUMENTOW_ZAKONCZENIE_PROBLEM);
            throw;
        }

    }

    internal string OdtworzToken(string arg)
    {
        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_TOKEN_INFO, arg);
        // Returns the part unchanged; the token is not decoded or checked further.
        if (!string.IsNullOrEmpty(arg))
        {
            _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_TOKEN_OK, arg);
            return arg;
        }

        _logger?.Error(OpisyLogow.PROXY_ODTWARZANIE_TOKEN_BLAD);
        throw new ArgumentNullException(OpisyLogow.PROXY_ODTWARZANIE_TOKEN_BLAD_E);
    }

    internal string[] OdtworzUrl(string arg)
    {
        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_URL_INFO, arg);
        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_URL_POPRAWNOSC, arg);
        if (string.IsNullOrEmpty(arg))
        {
            _logger?.Error(OpisyLogow.PROXY_ODTWARZANIE_URL_BLAD);
            throw new ArgumentNullException(string.Format(Info, OpisyLogow.PROXY_ODTWARZANIE_URL_BLAD_E, nameof(arg)));
        }

        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_URL_BASE64_INFO, arg);
        // A FormatException from invalid Base64 comes from DekodujBase64String, which logs and
        // rethrows it.
        string url = _methods.DekodujBase64String(arg);
        if (string.IsNullOrEmpty(url))
        {
            _logger?.Error(OpisyLogow.PROXY_ODTWARZANIE_URL_BASE64_BLAD);
            throw new ArgumentNullException(string.Format(Info, OpisyLogow.PROXY_ODTWARZANIE_URL_BLAD_E));
        }

        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_URL_BASE64_OK, arg);
        // Example: decoded "u1*u2" gives ["u1", "u2"].
        return url.Split("*");
    }

    internal TypOperacji OdtworzTypOperacji(string arg)
    {
        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_KOD_OPERACJI_INFO, arg);
        // Matching ignores case, and TryParse also accepts numeric text; IsDefined then rejects a
        // number such as "99" that names no member.
        if (string.IsNullOrEmpty(arg) || !Enum.TryParse(arg, true, out TypOperacji result) || !Enum.IsDefined(typeof(TypOperacji), result))
        {
            _logger?.Error(OpisyLogow.PROXY_ODTWARZANIE_KOD_OPERACJI_BLAD, arg);
            throw new ArgumentException(string.Format(OpisyLogow.PROXY_ODTWARZANIE_KOD_OPERACJI_BLAD_E, arg));
        }

        _logger?.Verbose(OpisyLogow.PROXY_ODTWARZANIE_KOD_OPERACJI_OK, result.ToString());
        return result;
    }
}
