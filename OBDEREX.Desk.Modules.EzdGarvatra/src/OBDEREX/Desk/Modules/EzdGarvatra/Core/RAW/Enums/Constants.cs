/*
 * Holds string and integer constants shared across the module: window titles, log category names,
 * temp folder names, protocol prefixes and the keys of URL protocol parameters.
 */
using System;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

public static class Constants {
    public const string Sb16LicenseKey = @"ZALRENO_LICENSE_KEY_PLACEHOLDER";
    internal static class Config {
        public const string ProxyUrl = "proxy.url";
    }

    /// <summary>
    /// Matches the .NET tick of 100 ns, so 2500 ms times 10000 gives 25,000,000 ticks.
    /// </summary>
    public const Int64 TicksPerMillisecond = 10000L;

    public const string EzdTitle = @"EZD GARVATRA MODULE";
    public const string PodpisTitle = @"EZD GARVATRA MODULE PODPIS";

    public static class Log {
        public const string AppCore = @"EZDPUW.Module.Logic";
        public const string UrlHelper = @"EZDPUW.Module.Logic.Helpers";
    }

    internal static class Path {
        public const string WindowsEnv = @"TEMP";
        public const string EzdTemp = @"ezdpuw";
    }


    public const string WmCopydataPodpisend = @"podpis.end";
    /// <summary>
    /// The same prefix in two spellings, one with backslashes and one with forward slashes.
    /// </summary>
    public const string EzdProtocol = @"ezd:\\";
    public const string EzdProtocolForward = @"ezd://";

    internal static class UrlProtocolParams {
        /// <summary>
        /// These are integer positions, unlike the string keys below. AuthCryptoIndex is 0 and
        /// ProxyUrlIndex is 1.
        /// </summary>
        public const Int32 AuthCryptoIndexSecondDoc = 2;
        public const Int32 AuthCryptoIndex = 0;
        public const Int32 ProxyUrlIndex = 1;
        public const string ShowFormOnStart = "1";
        public const string HideFormAfterDownload = "2";
        public const string DebugMode = "3";
        public const string OnErrorForceForm = "4";
        public const string OnErrorForceBalloon = "5";
        public const string BalloonTipDelay = "6";
        public const string OnUploadForceForm = "7";
        public const string HideFormAfterUpload = "8";
        /// <summary>
        /// Keys 9, a, d and e equal the Description values on the AppConfig constants of the same
        /// names, which ties each key to its AppConfig value.
        /// </summary>
        public const string SaveChunkSize = "9";
        public const string DeleteInterval = "a";
        public const string SaveCheckInterval = "b";
        public const string SaveCheckMaxTime = "c";
        public const string CreateDuplicateTest = "d";
        public const string CreateDuplicateTestInterval = "e";
        public const string DeleteFileOnProcessExit = "f";
        public const string Md5ChangeEnabled = "i";
        public const string CheckChangeAfterUpload = "j";
        public const string PrintSleepExit = "l";
        public const string ZakonczSesjeOnExit = "m";
        public const string WsCodeConfiguration = "n";
        public const string WsTransferMode = "o";
        public const string PrintPageSleep = "p";
        /// <summary>
        /// RuntimeMode and Xml use two-character keys, unlike the single-character keys above.
        /// </summary>
        public const string RuntimeMode = "a1";
        public const string Xml = "x1";
    }
}
