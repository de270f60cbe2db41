/*
 * Holds process-wide settings in static properties, filled once by the static constructor before
 * first use. AppSettings starts with only "proxy.url", set to an empty string. The time-stamp
 * section is null when the configuration file lacks it or holds another type.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public static class ConfigurationManager
    {
        public static IDictionary<string, string> AppSettings { get; }
        public static TimeStampAuthoritySettingsSection TimeStampAuthoritySettings { get; set; }

        static ConfigurationManager()
        {
            AppSettings = new Dictionary<string, string>();
            AppSettings.Add("proxy.url", String.Empty);
            // The time-stamp servers come from the program's configuration file (App.config).
            TimeStampAuthoritySettings = System.Configuration.ConfigurationManager.GetSection("timeStampAuthoritySettings") as TimeStampAuthoritySettingsSection;
        }
    }
}
