/*
 * Registers the Windows services in the Autofac container and reads installed Office and
 * LibreOffice versions from the registry. Recent-document calls resolve to a logging decorator
 * around a single RecentDocsWin. That RecentDocsWin uses a single RecentDocsFiles for all file
 * system and shell work.
 */
using System.Globalization;
using Autofac;
using Microsoft.Win32;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Win.WinImpl;
using QUADARIO.Module.Common.Interfaces;
using Serilog;
using Splat;

namespace OBDEREX.Desk.Win;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class AvaloniaStartupModuleWin : AvaloniaStartupModuleBase<AvaloniaStartupModuleWin>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        builder.RegisterType<RecentDocsWin>()
            .As<IRecentDocs>()
            .SingleInstance();

        builder.RegisterType<RecentDocsFiles>()
            .As<IRecentDocsFiles>()
            .SingleInstance();

        // Resolving IRecentDocs returns RecentDocsLogDecorator wrapped around the RecentDocsWin
        // singleton, so recent-document failures are logged instead of thrown.
        builder.RegisterDecorator<RecentDocsLogDecorator, IRecentDocs>();

        builder.RegisterType<OfficeVersion>()
            .As<IOfficeVersion>();

        builder.RegisterType<WindowsToastNotificationService>()
            .As<INotificationService>()
            .SingleInstance();
    }
}

public class OfficeVersion : IOfficeVersion
{
    private static double? _officeVersion;
    public double? GetOfficeVersion()
    {
        if (_officeVersion != null)
            return _officeVersion;
        var keys = new[]
        {
            "SOFTWARE\\WOW6432Node\\Microsoft\\Office",
            "SOFTWARE\\Microsoft\\Office"
        };

        foreach (string key in keys)
        {
            using (RegistryKey officeKey = Registry.LocalMachine.OpenSubKey(key))
            {
                if (officeKey == null)
                    continue;

                foreach (string subKeyName in officeKey.GetSubKeyNames())
                {
                    // The first subkey name that parses as a number wins, in the order
                    // GetSubKeyNames lists them. For example, subkeys "Common" and "16.0" give
                    // 16.0. The WOW6432Node view is searched before the native one.
                    if (double.TryParse(subKeyName, NumberStyles.Any, CultureInfo.InvariantCulture,
                            out double version))
                    {
                        return _officeVersion ??= version;
                    }
                }
            }
        }

        // Zero is cached when nothing parses, so later calls return 0 rather than null and never
        // search again.
        return _officeVersion ??= 0;
    }

    public string GetLibreOfficeVersion()
    {
        string[] keys =
        {
            "SOFTWARE\\WOW6432Node\\LibreOffice",
            "SOFTWARE\\LibreOffice"
        };

        foreach (string key in keys)
        {
            using (RegistryKey libreKey = Registry.LocalMachine.OpenSubKey(key))
            {
                if (libreKey == null)
                    continue;

                // Nothing is cached here. A missing, non-string or empty Version moves on to the
                // next key, and null means neither key held one.
                string? version = libreKey.GetValue("Version") as string;

                if (!string.IsNullOrEmpty(version))
                {
                    return version;
                }
            }
        }

        return null;
    }
}
