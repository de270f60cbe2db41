/*
 * Parses one link into the settings a session runs with and answers typed lookups on them. Init
 * strips the protocol prefix, cuts off the trailing XML and splits the rest on backslashes. It
 * sorts each part into a positional value, the runtime mode, a document number, a named code or an
 * unused part. Named codes go into a dictionary keyed by their one-character code. The int and
 * bool properties parse from that dictionary on every read and fall back to fixed or AppConfig
 * defaults, so before Init they all return defaults.
 */
using System.Globalization;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Configuration;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

/// <summary>
/// The parameters of one "ezd:" link, for one session scope. The link is
/// ezd:\\&lt;token&gt;\&lt;proxy url&gt;[\&lt;second token&gt;][\&lt;code&gt;&lt;value&gt;...][\x1&lt;xml&gt;]: the first entries
/// are positional (Constants.UrlProtocolParams indexes), the rest are named by their code; x1 is
/// last and takes the rest of the link, since label XML may hold backslashes.
/// </summary>
public class SessionConfig
{
    /// <summary>
    /// Only parts whose first character is one of these codes are stored as named parameters. A new
    /// link code needs an entry here and a property that reads it.
    /// </summary>
    private static readonly string[] NamedCodes =
    {
        Constants.UrlProtocolParams.ShowFormOnStart, Constants.UrlProtocolParams.HideFormAfterDownload,
        Constants.UrlProtocolParams.DebugMode, Constants.UrlProtocolParams.OnErrorForceForm,
        Constants.UrlProtocolParams.OnErrorForceBalloon, Constants.UrlProtocolParams.BalloonTipDelay,
        Constants.UrlProtocolParams.OnUploadForceForm, Constants.UrlProtocolParams.HideFormAfterUpload,
        Constants.UrlProtocolParams.SaveChunkSize, Constants.UrlProtocolParams.DeleteInterval,
        Constants.UrlProtocolParams.SaveCheckInterval, Constants.UrlProtocolParams.SaveCheckMaxTime,
        Constants.UrlProtocolParams.CreateDuplicateTest, Constants.UrlProtocolParams.CreateDuplicateTestInterval,
        Constants.UrlProtocolParams.DeleteFileOnProcessExit, Constants.UrlProtocolParams.Md5ChangeEnabled,
        Constants.UrlProtocolParams.CheckChangeAfterUpload, Constants.UrlProtocolParams.PrintSleepExit,
        Constants.UrlProtocolParams.ZakonczSesjeOnExit, Constants.UrlProtocolParams.WsCodeConfiguration,
        Constants.UrlProtocolParams.WsTransferMode, Constants.UrlProtocolParams.PrintPageSleep,
    };

    private readonly ILogger _logger;
    /// <summary>
    /// Holds the text after each code, keyed by the code. A code repeated in the link keeps its
    /// last value, since later parts overwrite earlier ones.
    /// </summary>
    private readonly Dictionary<string, string> _named = new Dictionary<string, string>();

    public SessionConfig(ILogger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public Guid SessionId { get; } = Guid.NewGuid();

    /// <summary>The link without its "ezd:\\" prefix.</summary>
    public string EzdParam { get; private set; } = string.Empty;
    public string Auth { get; private set; } = string.Empty;
    public string AuthPorownanie { get; private set; } = string.Empty;
    public string ProxyUrl { get; private set; } = string.Empty;
    public string Xml { get; private set; } = string.Empty;
    public AddInModes RuntimeMode { get; private set; } = AddInModes.DEFAULT;
    /// <summary>The document of a bulk signing link, "\a16\autoclose\&lt;n&gt;" (SessionPodpisHInvoker).</summary>
    public int NrDokumentu { get; private set; }

    public int SaveChunkSize => GetInt(Constants.UrlProtocolParams.SaveChunkSize, AppConfig.SaveChunkSize);
    /// <summary>
    /// Each read parses the stored text again. A missing code, or text that is not an integer,
    /// gives the default; with no such code in the link this returns 500.
    /// </summary>
    public int SaveCheckInterval => GetInt(Constants.UrlProtocolParams.SaveCheckInterval, 500);
    public int SaveCheckMaxTime => GetInt(Constants.UrlProtocolParams.SaveCheckMaxTime, 2000);
    public int CreateDuplicateTest => GetInt(Constants.UrlProtocolParams.CreateDuplicateTest, AppConfig.CreateDuplicateTest);
    public int CreateDuplicateTestInterval
    {
        get => GetInt(Constants.UrlProtocolParams.CreateDuplicateTestInterval, AppConfig.CreateDuplicateTestInterval);
        // Writes invariant-culture text into the named values, so later reads return it instead of
        // the link's value or the AppConfig default.
        set => _named[Constants.UrlProtocolParams.CreateDuplicateTestInterval] = value.ToString(CultureInfo.InvariantCulture);
    }
    public bool MD5ChangeEnabled => GetBool(Constants.UrlProtocolParams.Md5ChangeEnabled, true);
    public bool CheckChangeAfterUpload => GetBool(Constants.UrlProtocolParams.CheckChangeAfterUpload, true);
    public int PrintSleepExit => GetInt(Constants.UrlProtocolParams.PrintSleepExit, 1000);
    public int PrintPageSleep => GetInt(Constants.UrlProtocolParams.PrintPageSleep, 0);
    public int WsTransferMode => GetInt(Constants.UrlProtocolParams.WsTransferMode, 0);

    public TimeStampAuthoritySettingsCollection TimeStampAuthoritySettingsCollection =>
        ConfigurationManager.TimeStampAuthoritySettings?.Instances;

    public ILogger GetLogger(Type type)
    {
        return _logger.ForContext(type).ForContext("SessionId", SessionId);
    }

    /// <summary>
    /// Reads one link; parameters it lacks keep their defaults (proxy URL from AppSettings).
    /// </summary>
    public void Init(string link)
    {
        var url = UrlHelper.UrlFilter(link);
        if (url.StartsWith(Constants.EzdProtocol, StringComparison.OrdinalIgnoreCase))
        {
            url = url.Substring(Constants.EzdProtocol.Length);
        }

        EzdParam = url;

        // Xml starts after the backslash and the code, so for a link ending in \x1<a/> Xml is
        // <a/>, and url is cut right before that backslash.
        var xmlAt = url.IndexOf(@"\" + Constants.UrlProtocolParams.Xml, StringComparison.Ordinal);
        if (xmlAt >= 0)
        {
            Xml = url.Substring(xmlAt + 1 + Constants.UrlProtocolParams.Xml.Length);
            url = url.Substring(0, xmlAt);
        }

        var parts = url.Split('\\');
        for (var i = 0; i < parts.Length; i++)
        {
            var part = parts[i];
            // Positional indexes are tested first, so the token and proxy URL slots are taken as
            // they are, even when empty or when they look like a named code.
            if (i == Constants.UrlProtocolParams.AuthCryptoIndex)
            {
                Auth = part;
            }
            else if (i == Constants.UrlProtocolParams.ProxyUrlIndex)
            {
                ProxyUrl = part;
            }
            else if (string.IsNullOrEmpty(part))
            {
                continue;
            }
            else if (part.StartsWith(Constants.UrlProtocolParams.RuntimeMode, StringComparison.Ordinal)
                     && int.TryParse(part.Substring(Constants.UrlProtocolParams.RuntimeMode.Length), out var mode))
            {
                // A number that is not a defined AddInModes value gives UNKNOWN, while a
                // non-numeric suffix falls through to the later checks.
                RuntimeMode = Enum.IsDefined(typeof(AddInModes), mode) ? (AddInModes)mode : AddInModes.UNKNOWN;
            }
            else if (parts[i - 1] == "autoclose" && int.TryParse(part, out var nr))
            {
                NrDokumentu = nr;
            }
            else if (IsNamed(part))
            {
                _named[part.Substring(0, 1)] = part.Substring(1);
            }
            else if (i == Constants.UrlProtocolParams.AuthCryptoIndexSecondDoc)
            {
                AuthPorownanie = part;
            }
            else
            {
                _logger.Verbose("ezd link: parameter not used {Part}", part);
            }
        }

        // The configured proxy URL applies only when the link gave none or an empty one.
        if (string.IsNullOrEmpty(ProxyUrl) && ConfigurationManager.AppSettings.TryGetValue(Constants.Config.ProxyUrl, out var proxyUrl))
        {
            ProxyUrl = proxyUrl;
        }
    }

    /// <summary>
    /// A named parameter is a one-character code followed by a number or a boolean (or nothing).
    /// </summary>
    private static bool IsNamed(string part)
    {
        if (!NamedCodes.Contains(part.Substring(0, 1)))
            return false;

        var value = part.Substring(1);
        // A known code followed by 250, by true or by nothing counts as named. The same code
        // followed by abc does not.
        return value.Length == 0 || int.TryParse(value, out _) || bool.TryParse(value, out _);
    }

    private int GetInt(string code, int defaultValue)
    {
        return _named.TryGetValue(code, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result)
            ? result
            : defaultValue;
    }

    /// <summary>
    /// Accepts true/false text or an integer, where any non-zero integer is true: "1" gives true
    /// and "0" gives false. Empty or other text gives the default.
    /// </summary>
    private bool GetBool(string code, bool defaultValue)
    {
        if (!_named.TryGetValue(code, out var value))
            return defaultValue;
        if (bool.TryParse(value, out var result))
            return result;
        return int.TryParse(value, out var number) ? number != 0 : defaultValue;
    }
}
