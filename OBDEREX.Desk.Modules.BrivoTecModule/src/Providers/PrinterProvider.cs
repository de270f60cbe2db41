/*
 * Supplies printer settings to callers: the default printer, the print mode (ZPL or EPL), template
 * paths, the code page and label parameters, all read from SettingsContainer.Instance. Three
 * private GetSetting overloads (string, int, bool) do each lookup and write the default back when
 * a value is absent, so the first read seeds the store. The printer, mode and path methods catch
 * exceptions, log them under a short random id and send that id to the user through the message
 * group client, returning an empty string instead of throwing. GetPlikSzablonu chains the
 * local-folder and template-name lookups, and GetTrybWydruku falls back to GetDomyslnaDrukarka.
 */
#nullable disable
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Enums;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Providers
{
    /// <summary>
    /// Reads printer, template and label settings; a missing size or font value is saved back with
    /// its default, so later reads find it.
    /// </summary>
    public class PrinterProvider : IPrinterProvider
    {
        private readonly ITemplateManager _templateManager;
        /// <summary>
        /// Receives user-facing error notices; every catch block sends one carrying the same id
        /// that it writes to the log.
        /// </summary>
        private readonly IMessageGroupClient _messageGroupClient;

        private ILogger _logger;
        /// <summary>
        /// The logger is resolved on first use and cached in _logger;
        /// ForContext&lt;PrinterProvider&gt; tags its events with this class as their source.
        /// </summary>
        private ILogger Logger => _logger ??= LoggerProvider.Instance.ForContext<PrinterProvider>();

        private const string DefaultTemplate = "Default";

        public PrinterProvider(ITemplateManager templateManager, IMessageGroupClient messageGroupClient)
        {
            // Null dependencies are rejected at construction, so later calls use both fields
            // without checks.
            _templateManager = templateManager ?? throw new ArgumentNullException(nameof(templateManager));
            _messageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        }
       
        public async Task<string> GetDomyslnaDrukarka()
        {
            try
            {
                // Asking for a new printer currently returns an empty string, so with no stored
                // printer the result is empty and callers stop.
                if (!SettingsContainer.Instance.GetSetting(SettingsKeys.DomyslnaDrukara, out string defaultPrinter) || string.IsNullOrEmpty(defaultPrinter))
                {
                    defaultPrinter = await RequestSelectNewPrinter();
                }

                return defaultPrinter;
            }
            catch (Exception ex)
            {
                // Guid.ToString() uses the hyphenated format, so the first 8 characters are
                // exactly the first hex group, e.g. "3f2a9c1b", with no hyphen; the log entry and
                // the user's message share it so a report can be matched.
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem domyślnej drukarki, {Message}", id, ex.Message);
                await _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem domyślnej drukarki", $"Id: {id}" , EzdSystemType.None);
                // Empty is also the result when no printer is stored, so callers cannot tell a
                // failure from an unset printer.
                return string.Empty;
            }
        }


        public async Task<string> GetTrybWydruku()
        {
            try
            {
                // Order of lookup: setting, then registry, then EPL; the UI fallback further down
                // therefore never runs.
                if (!SettingsContainer.Instance.GetSetting(SettingsKeys.DomyslnaDrukarkaTyp, out string trybWydruku) || string.IsNullOrEmpty(trybWydruku))
                {
                    var registryPrintMode = RegistryHelper.GetPrintingMode(null);
                    trybWydruku = string.IsNullOrEmpty(registryPrintMode) ? ObslugaWydrukow.WYDRUK_EPL : registryPrintMode;
                }

                if (string.IsNullOrEmpty(trybWydruku))
                {
                    trybWydruku = await RequestTypWydrukuZUI();
                    SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.DomyslnaDrukarkaTyp, trybWydruku);
                }

                // Matching ignores case and surrounding spaces, so " Zpl " maps to the ZPL mode.
                if (!string.IsNullOrEmpty(trybWydruku) && trybWydruku.ToLower().Trim() == "zpl")
                {
                    // ZPL is tested first; a value that is neither mode goes on to the
                    // printer-name check below.
                    return ObslugaWydrukow.WYDRUK_ZPL;
                }
                if (!string.IsNullOrEmpty(trybWydruku) && trybWydruku.ToLower().Trim() == "epl")
                {
                    return ObslugaWydrukow.WYDRUK_EPL;
                }

                // For an unrecognised mode, a printer name containing "zpl" or "epl" decides;
                // otherwise the raw value is returned.
                var printer = await GetDomyslnaDrukarka();                
                // With no default printer the name check is skipped and the unrecognised mode
                // value itself is returned.
                if (!string.IsNullOrEmpty(printer))
                {
                    // For example, "Zebra ZPL Office" yields ZPL; since ZPL is tested first, a
                    // name containing both "zpl" and "epl" also yields ZPL.
                    if (printer.ToLower().Trim().Contains("zpl")) return ObslugaWydrukow.WYDRUK_ZPL;
                    if (printer.ToLower().Trim().Contains("epl")) return ObslugaWydrukow.WYDRUK_EPL;
                }

                return trybWydruku;
            }
            catch (Exception ex)
            {
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem trybu wydruku ZPL/EPL, {Message}", id, ex.Message);
                await _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem trybu wydruku ZPL/EPL", $"Id: {id}", EzdSystemType.None);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the template path, not its content: local templates folder combined with the
        /// file name from the setting, for example folder\Default when the default name is used.
        /// </summary>
        public async Task<string> GetPlikSzablonu(string kluczUstawien, string kluczSzablonu)
        {
            try
            {
                Logger?.Information("Pobieranie pliku szablonu {KluczUstawien} {KluczSzablonu}", kluczUstawien, kluczSzablonu);
                // GetSciezkaSzablonyLokalne returns an empty string when its own lookup threw, and
                // that case is caught by the check below.
                var sciezkaSzablony = await GetSciezkaSzablonyLokalne();
                if (string.IsNullOrEmpty(sciezkaSzablony))
                {
                    await _messageGroupClient.SendErrorAsync($"Nie udało się pobrać ścieżki szablonów lokalnych {sciezkaSzablony}", EzdSystemType.None);
                    return string.Empty;
                }

                // Empty here only after an exception inside GetNazwaSzablonu, since a missing
                // setting yields "Default".
                var nazwaSzablonu = GetNazwaSzablonu(kluczUstawien);
                if (string.IsNullOrEmpty(nazwaSzablonu))
                {
                    await _messageGroupClient.SendErrorAsync($"Nie udało się pobrać nazwy szablonu {nazwaSzablonu}", EzdSystemType.None);
                    return string.Empty;
                }
              
                // If the stored name is an absolute path, Path.Combine returns that path alone and
                // the templates folder is ignored.
                return Path.Combine(sciezkaSzablony, nazwaSzablonu);
            }
            catch (Exception ex)
            {
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem pliku szablonu, {Message}", id, ex.Message);
                await _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem pliku szablonu", $"Id: {id}", EzdSystemType.None);
                return string.Empty;
            }
        }

        /// <summary>
        /// The typ argument is the settings key holding the template's file name, not a template
        /// type value.
        /// </summary>
        private string GetNazwaSzablonu(string typ)
        {
            try
            {
                // When the setting is missing, "Default" is stored and used as the template name.
                return GetSetting(typ, DefaultTemplate);
            }
            catch (Exception ex)
            {
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem nazwy szablonu, {Message}", id, ex.Message);
                _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem nazwy szablonu", $"Id: {id}", EzdSystemType.None);
                return string.Empty;
            }
        }

        /// <summary>
        /// The result is the stored network path or an empty string; the lookup is synchronous, so
        /// the Task is returned already completed.
        /// </summary>
        public Task<string> GetSciezkaSzablonySieciowe()
        {
            try
            {
                return Task.FromResult(
                    GetSetting(SettingsKeys.Szablon_PATH_UNC, string.Empty)
                );
            }
            catch (Exception ex)
            {
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem ścieżki szablonów sieciowych, {Message}", id, ex.Message);
                _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem ścieżki szablonów sieciowych", $"Id: {id}", EzdSystemType.None);
                return Task.FromResult(string.Empty);
            }
        }

        public Task<string> GetSciezkaSzablonyLokalne()
        {
            try
            {
                // The default comes from PathsProvider and is stored on the first read without a
                // value; afterwards the stored path wins even if that default changes.
                var defaultValue = PathsProvider.Instance.PathToSzablony();

                return Task.FromResult(
                     GetSetting(SettingsKeys.Szablon_PATH_LOCAL, defaultValue)
                );
            }
            catch (Exception ex)
            {
                var id = System.Guid.NewGuid().ToString().Substring(0, 8);
                Logger.Error(ex, "{Id} Wystąpił problem z pobraniem ścieżki szablonów lokalnych, {Message}", id, ex.Message);
                _messageGroupClient.SendErrorAsync($"Wystąpił problem z pobraniem ścieżki szablonów lokalnych", $"Id: {id}", EzdSystemType.None);
                return Task.FromResult(string.Empty);
            }
        }


        /// <summary>
        /// Defaults, written back when missing: code page "ANSI", label 80 by 50, resolution 203,
        /// ZPL bitmap font off.
        /// </summary>
        public Task<string> GetStronaKodowa()
        {            
            return Task.FromResult(
                GetSetting(SettingsKeys.DrukStronaKodowa, "ANSI")
            );
        }

        /// <summary>
        /// For example, with no stored width, 80 is saved and returned; the next call reads 80 back
        /// from the settings.
        /// </summary>
        public Task<int> PobierzSzerokoscEtykiety()
        {           
            return Task.FromResult(
                GetSetting(SettingsKeys.EPL_Szerokosc, 80)
            );
        }

        public Task<int> PobierzWysokoscEtykiety()
        {           
            return Task.FromResult(
               GetSetting(SettingsKeys.EPL_Wysokosc, 50)               
            );
        }

        public Task<int> PobierzRozdzielczoscEtykiety()
        {           
            return Task.FromResult(
                GetSetting(SettingsKeys.EPL_Rozdzielczosc, 203)
            );
        }

        public Task<bool> CzyCzcionkaZPLBitmap()
        {
            return Task.FromResult(
                GetSetting(SettingsKeys.ZPL_Czcionka, false)
            );
        }

        /// <summary>
        /// An empty stored value counts as missing: with default "ANSI", a stored "" is overwritten
        /// with "ANSI" and "ANSI" is returned. With a null default, null is returned and nothing is
        /// stored.
        /// </summary>
        private string GetSetting(string key, string alternativeValue = null)
        {
            // A stored value is returned only when the lookup succeeds and the value is not empty.
            if (SettingsContainer.Instance.GetSetting(key, out string storedValue) && !string.IsNullOrEmpty(storedValue))
            {
                return storedValue;
            }
            else if (!string.IsNullOrEmpty(alternativeValue))
            {
                // The default is stored only when it is non-empty, so the empty network-path
                // default is never written.
                SettingsContainer.Instance.AddOrUpdateSetting(key, alternativeValue);
            }
            return alternativeValue;
        }

        /// <summary>
        /// Only a failed lookup brings in the default; a stored 0 is returned as it is, unlike the
        /// string overload, which treats an empty value as missing.
        /// </summary>
        private int GetSetting(string key, int alternativeValue = 0)
        {
            if (!SettingsContainer.Instance.GetSettingInt(key, out var storedValue))
            {
                SettingsContainer.Instance.AddOrUpdateSettingInt(key, alternativeValue);
                return alternativeValue;
            }
            return storedValue;
        }

        /// <summary>
        /// As with the int overload, a stored false is a valid value and is returned; the default
        /// is written only when GetSettingBool reports no value.
        /// </summary>
        private bool GetSetting(string key, bool alternativeValue = false)
        {
            if (!SettingsContainer.Instance.GetSettingBool(key, out var storedValue))
            {
                SettingsContainer.Instance.AddOrUpdateSettingBool(key, alternativeValue);
                return alternativeValue;
            }
            return storedValue;
        }

        /// <summary>
        /// Returns the ZPL mode at once, with no user interaction.
        /// </summary>
        private Task<string> RequestTypWydrukuZUI()
        {
            return Task.FromResult(ObslugaWydrukow.WYDRUK_ZPL); 
        }       

        private Task<string> RequestSelectNewPrinter()
        {
            return Task.FromResult(string.Empty);
        }
    }
}
