/*
 * Keeps the module's user settings under one current-user registry key: printer, printing mode,
 * logging template, console visibility and the proxy configuration. That key is built from the
 * software, OBDEREX and file-monitor subkeys. Every public setter funnels into SetRegistryKeyValue
 * and every getter into GetRegistryKeyValue; both open that path and create the lower two subkeys
 * when they are absent. SetKey picks the registry value kind from the value's runtime type.
 * Reading a missing or blank value that has a non-null default writes the default back, so a first
 * read also seeds the registry. The proxy model is read and written field by field through the
 * single-value methods.
 */
using Microsoft.Win32;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Maps a stored logging template name to its configuration data. GetLoggingTemplateData
        /// looks names up here and falls back to the silent configuration for any name not listed.
        /// </summary>
        private static Dictionary<string, string> settings = new Dictionary<string, string>
        {
            { KonfiguracjeLoggerow.BASE, KonfiguracjeLoggerow.FileMonitor_Logging_Base },
            { KonfiguracjeLoggerow.SILENT, KonfiguracjeLoggerow.FileMonitor_Logging_Silent },
            { KonfiguracjeLoggerow.DEPTH, KonfiguracjeLoggerow.FileMonitor_Logging_Depth },
            { KonfiguracjeLoggerow.LARGE, KonfiguracjeLoggerow.FileMonitor_Logging_Large },
        };

        public static void SetPrinter(string printerName, ILogger logger = null)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PRINTER, printerName, logger);
        }

        public static void SetLoggingTemplate(string loggingLevel, ILogger logger = null)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_LOGGING, loggingLevel, logger);
        }

        public static void SetPrintingMode(string printingMode, ILogger logger = null)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PRINTING_MODE, printingMode, logger);
        }

        public static void SetConsoleVisibility(bool consoleVisiblity, ILogger logger = null)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_CONSOLE_STATUS, consoleVisiblity, logger);
        }

        public static void SetProxyConfigurationModel(ProxyConfigurationModel model, ILogger logger = null)
        {
            using (var scp = new TransactionScope(TransactionScopeOption.Required))
            {
                // The six fields are written one after another through their own setters. Each
                // write opens the key path on its own and logs and swallows its own failure, so a
                // failed field does not stop the ones after it.
                SetProxyAddressLocation(model.Address, logger);
                SetProxyPassword(model.Password, logger);
                SetProxyUserName(model.UserName, logger);
                SetProxyUseDefaultAuthorization(model.UseDefaultAuthorization, logger);
                SetUseProxyServer(model.UseProxyServer, logger);
                SetDomain(model.Domain, logger);

                scp.Complete();
            }
        }

        public static void SetProxyAddressLocation(string proxyLocation, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_ADDRESS_LOCATION, proxyLocation, logger);
        }

        public static void SetProxyUseDefaultAuthorization(bool value, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USE_DEFAULT_AUTHORIZATION, value, logger);
        }

        public static void SetProxyUserName(string userName, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USERNAME, userName, logger);
        }

        public static void SetProxyPassword(string password, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_PASSWORD, password, logger);
        }

        public static void SetUseProxyServer(bool useProxy, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USE_PROXY, useProxy, logger);
        }

        public static void SetDomain(string domain, ILogger logger)
        {
            SetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_DOMAIN, domain, logger);
        }

        public static string GetPrintingMode(ILogger logger = null)
        {
            // A missing or blank mode is replaced by ObslugaWydrukow.WYDRUK_EPL, which is also
            // stored.
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PRINTING_MODE, logger, ObslugaWydrukow.WYDRUK_EPL).ToString();
        }

        public static string GetLoggingTemplate(ILogger logger = null)
        {
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_LOGGING, logger, KonfiguracjeLoggerow.BASE).ToString();
        }

        public static string GetLoggingTemplateData(ILogger logger = null)
        {
            // With nothing stored, the name comes back as BASE and is written, giving
            // FileMonitor_Logging_Base. A stored name that is not in the dictionary yields the
            // silent configuration instead.
            var configName = GetLoggingTemplate();
            if (settings.TryGetValue(configName, out var config))
            {
                return config;
            }

            return KonfiguracjeLoggerow.FileMonitor_Logging_Silent;
        }

        public static bool GetConsoleVisibility(ILogger logger = null)
        {
            bool defaultValue = true;
            // The default true is written on first read. A stored DWORD 0 is read back as int 0
            // and converts to false; any non-zero value converts to true.
            return Convert.ToBoolean(GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_CONSOLE_STATUS, logger, defaultValue));
        }

        public static string GetDefaultPrinter(ILogger logger = null)
        {
            // FirstOrDefault returns null when no printer is marked default; the default name is
            // then null and only the stored registry value is used.
            var defaultValue = RawPrinterHelper.GetPrinterList().FirstOrDefault(x => x.IsDefault)?.Name;
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PRINTER, logger, defaultValue)?.ToString();
        }

        public static ProxyConfigurationModel GetProxyConfiguration(ILogger logger = null)
        {
            using (var scp = new TransactionScope(TransactionScopeOption.Required))
            {
                var model = new ProxyConfigurationModel();

                // Each getter seeds its own default when its value is absent, so calling this on a
                // fresh profile also writes the defaults of all six fields.
                model.Address = GetProxyAddressLocation(logger);
                model.Password = GetProxyPassword(logger);
                model.UseDefaultAuthorization = GetProxyUseDefaultAuthorization(logger);
                model.UseProxyServer = GetUseProxyServer(logger);
                model.UserName = GetProxyUserName(logger);
                model.Domain = GetDomain(logger);

                scp.Complete();

                return model;
            }
        }

        public static string GetDomain(ILogger logger = null)
        {
            // The current user's domain name is the default and is written back on first read.
            var defaultValue = Environment.UserDomainName;
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_DOMAIN, logger, defaultValue).ToString();
        }

        public static string GetProxyAddressLocation(ILogger logger = null)
        {
            // An empty default still counts as non-null, so a missing address is stored as an
            // empty string. The next read finds that value blank and writes the empty string
            // again.
            var defaultValue = string.Empty;
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_ADDRESS_LOCATION, logger, defaultValue).ToString();
        }

        public static string GetProxyPassword(ILogger logger = null)
        {
            var defaultValue = string.Empty;
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_PASSWORD, logger, defaultValue).ToString();
        }

        public static string GetProxyUserName(ILogger logger = null)
        {
            var defaultValue = string.Empty;
            return GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USERNAME, logger, defaultValue).ToString();
        }

        public static bool GetProxyUseDefaultAuthorization(ILogger logger = null)
        {
            bool defaultValue = true;
            return Convert.ToBoolean(GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USE_DEFAULT_AUTHORIZATION, logger, defaultValue));
        }

        public static bool GetUseProxyServer(ILogger logger = null)
        {
            bool defaultValue = false;
            // Defaults to false, so a fresh profile gets no proxy from ConfigureProxy.
            return Convert.ToBoolean(GetRegistryKeyValue(DaneAplikacji.USER_REGISTRY_PROXY_SERVER_USE_PROXY, logger, defaultValue));
        }

        /// <summary>
        /// Opens the software key for writing and creates the OBDEREX and file-monitor subkeys when
        /// they are missing. Only the logging and the write sit inside the try: a failed write is
        /// logged at Fatal and not rethrown. A failure while opening the key path happens outside
        /// the try and reaches the caller.
        /// </summary>
        private static void SetRegistryKeyValue(string keyName, object value, ILogger logger)
        {
            using (var key = Registry.CurrentUser)
            using (var software = key.OpenSubKey(DaneAplikacji.USER_REGISTRY_SOFTWARE, true))
            using (var obderex = software.CreateSubKey(DaneAplikacji.USER_REGISTRY_OBDEREX))
            using (var fileMonitor = obderex.CreateSubKey(DaneAplikacji.USER_REGISTRY_FILEMONITOR))
            {
                try
                {
                    // GetLoggedValue masks the proxy password, so for that key the value is logged
                    // as *** both before and after the write.
                    logger?.Verbose(OpisyLogow.REJESTR_USTAW_INFO, GetLoggedValue(keyName, value), keyName, fileMonitor.Name);

                    SetKey(fileMonitor, keyName, value);

                    logger?.Verbose(OpisyLogow.REJESTR_USTAW_OK, GetLoggedValue(keyName, value), keyName, fileMonitor.Name);
                }
                catch (Exception ex)
                {
                    logger?.Fatal(OpisyLogow.REJESTR_USTAW_BLAD, GetLoggedValue(keyName, value), keyName, fileMonitor.Name, ex);
                }
            }
        }

        /// <summary>
        /// Opens the same key path as SetRegistryKeyValue. Unlike that method, any failure here is
        /// logged at Fatal and then rethrown to the caller.
        /// </summary>
        private static object GetRegistryKeyValue(string keyName, ILogger logger, object defaultValue)
        {
            try
            {
                logger?.Verbose(OpisyLogow.REJESTR_POBIERZ_INFO, keyName);
                object value = null;

                using (var key = Registry.CurrentUser)
                using (var software = key.OpenSubKey(DaneAplikacji.USER_REGISTRY_SOFTWARE, true))
                using (var obderex = software.CreateSubKey(DaneAplikacji.USER_REGISTRY_OBDEREX))
                using (var fileMonitor = obderex.CreateSubKey(DaneAplikacji.USER_REGISTRY_FILEMONITOR))
                {
                    value = fileMonitor.GetValue(keyName);

                    // A value counts as missing when it is absent or its text is empty or
                    // whitespace. Example: a stored " " with default "x" is overwritten with "x"
                    // and "x" is returned. With a null default the stored " " is returned as it
                    // is.
                    if (string.IsNullOrWhiteSpace(value?.ToString()) && defaultValue != null)
                    {
                        SetKey(fileMonitor, keyName, defaultValue);
                        value = defaultValue;
                    }
                }

                logger?.Verbose(OpisyLogow.REJESTR_POBIERZ_WYNIK, keyName, GetLoggedValue(keyName, value));

                return value;
            }
            catch (Exception ex)
            {
                logger?.Fatal(OpisyLogow.REJESTR_POBIERZ_BLAD, keyName, ex.ToString());
                throw;
            }
        }

        private static string GetLoggedValue(string keyName, object value)
        {
            // Only the proxy password key is masked; every other value is logged through its
            // ToString.
            return keyName == DaneAplikacji.USER_REGISTRY_PROXY_SERVER_PASSWORD ? "***" : value.ToString();
        }

        /// <summary>
        /// int and bool become DWORD, a bool as 1 or 0, and a string becomes a string value. Any
        /// other type is left for RegistryKey.SetValue to infer.
        /// </summary>
        private static void SetKey(RegistryKey registryKey, string keyName, object value)
        {
            switch (value)
            {
                case int intValue:
                    registryKey.SetValue(keyName, intValue, RegistryValueKind.DWord);
                    break;

                case bool boolValue:
                    registryKey.SetValue(keyName, boolValue, RegistryValueKind.DWord);
                    break;

                case string stringValue:
                    registryKey.SetValue(keyName, stringValue, RegistryValueKind.String);
                    break;

                default:
                    registryKey.SetValue(keyName, value);
                    break;
            }
        }
    }
}
