/*
 * Loads and saves language bindings as one JSON file, and uses AutoMapper to convert between the
 * stored WiazaniaJezykowe records and TabViewModel objects. All reads go through
 * ReturnLanguagesWiazania. If the file exists it is deserialized; if not, tabs from the injected
 * initializer are saved first and then returned. A save maps the tabs, deletes every matching
 * language file in the configuration folder, writes a fresh file and checks that it exists. Both
 * paths are fetched lazily from PathsProvider unless a caller sets them. Failures are logged,
 * reported to the message client when one was given, and turned into an empty list.
 */
using AutoMapper;
using Material.Icons;
using QUADARIO.Module.Common;
using QUADARIO.Module.Common.Models;
using Newtonsoft.Json;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Proste;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Formatting = Newtonsoft.Json.Formatting;
using TypeNameHandling = Newtonsoft.Json.TypeNameHandling;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    public class LanguagesProvider : ILanguagesProvider, ILanguagesProviderExtended
    {
        /// <summary>
        /// Both backing fields stay null until they are first read or set, so each getter below
        /// asks PathsProvider for its value only once.
        /// </summary>
        private string _pathToLanguageFile;
        private string _languageFileSearchPattern;
        
        public string PathToLanguageFile
        {
            // Setting null clears the override, so the next read fetches the PathsProvider path
            // again.
            get => _pathToLanguageFile ??= PathsProvider.Instance.LanguageConfiguration();
            set => _pathToLanguageFile = value;
        }
        
        public string LanguageFileSearchPattern
        {
            // Controls which files in the configuration folder RemoveLanguageFiles deletes before
            // each save.
            get => _languageFileSearchPattern ??= PathsProvider.Instance.LanguageConfigurationSearch();
            set => _languageFileSearchPattern = value;
        }

        private readonly ILanguageInitializer _initializer;

        private IMapper Mapper { get; }

        /// <summary>
        /// Logger, mapper and initializer are required and throw ArgumentNullException when null;
        /// the message client may be null, and every use of it below checks for that.
        /// </summary>
        public LanguagesProvider(Serilog.ILogger logger, IMessageGroupClient messageClient, IMapper mapper, ILanguageInitializer initializer)
        {
            _initializer = initializer ?? throw new ArgumentNullException(nameof(initializer));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            MessageClient = messageClient;
            Mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        private Serilog.ILogger Logger { get; }

        private IMessageGroupClient MessageClient { get; }

        public List<WiazaniaJezykowe> ReturnLanguagesWiazania()
        {
            // A file holding only the JSON literal null deserializes to null, which becomes an
            // empty list here instead of falling through to the defaults.
            if (File.Exists(PathToLanguageFile))
            {
                return DeserializeJsonTroughStreamFile<List<WiazaniaJezykowe>>(PathToLanguageFile) ?? new List<WiazaniaJezykowe>();
            }

            // When no file exists yet, the initializer's tabs are written to disk so the next call
            // reads them back; if that save fails, an empty list is returned.
            List<TabViewModel> tabs = _initializer.InitTabs();

            return SaveLanguagesAndReturn(tabs);
        }
        
        private TType DeserializeJsonTroughStreamFile<TType>(string filePath)
        {
            if (!File.Exists(filePath))
                return default;

            using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            using var sr = new StreamReader(fs);
            using JsonReader reader = new JsonTextReader(sr);

            // TypeNameHandling.Auto matches the setting in SerializeJsonTroughStreamFile, so $type
            // entries written for derived types are read back as those types; Formatting has no
            // effect when reading.
            JsonSerializer serializer = new JsonSerializer()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Formatting = Formatting.Indented
            };
            return serializer.Deserialize<TType>(reader);
        }

        private void SerializeJsonTroughStreamFile<TType>(string filePath, TType obj)
        {
            var parent = Path.GetDirectoryName(filePath);
            // Creates any missing folders on the path so the FileStream below can open the file.
            if (!Directory.Exists(parent))
            {
                Directory.CreateDirectory(parent);
            }
            
            // FileMode.Create truncates an existing file, so writing a shorter list leaves no
            // trailing JSON from the old content.
            using var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            using var sw = new StreamWriter(fs);
            using JsonWriter writer = new JsonTextWriter(sw);


            JsonSerializer serializer = new JsonSerializer()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Formatting = Formatting.Indented,
            };
            serializer.Serialize(writer, obj);
        }
        
        public List<TabViewModel> ReturnLanguages()
        {
            var returnList = new List<TabViewModel>();

            // Only JsonException is caught here; mapping errors and IO errors from reading, such
            // as a locked file, propagate to the caller.
            try
            {
                List<WiazaniaJezykowe> tmpTabs = ReturnLanguagesWiazania();

                returnList = Mapper.Map<List<TabViewModel>>(tmpTabs);

                return returnList;
            }
            catch (JsonException ex)
            {
                Logger.Error(ex, "Błąd deserializacji języków {Path}", PathsProvider.Instance.LanguageConfiguration());
                MessageClient?.SendError("Zakładki", "Błąd deserializacji zakładek " + ex.Message);
                return returnList;
            }
        }

        public async Task<List<TabViewModel>> ReturnLanguagesAsync()
        {
            List<TabViewModel> languagesTab = new List<TabViewModel>();

            try
            {
                // Reading and mapping run synchronously on the calling thread; only the error
                // report is awaited, and Task.FromResult just wraps the finished list.
                List<WiazaniaJezykowe> tmpTabs = ReturnLanguagesWiazania();
                
                languagesTab = Mapper.Map<List<TabViewModel>>(tmpTabs);
            }
            catch (JsonException ex)
            {
                Logger.Error(ex, "Błąd deserializacji języków {Path}", PathsProvider.Instance.LanguageConfiguration());
                if (MessageClient != null)
                    await MessageClient.SendErrorAsync("Zakładki", "Błąd deserializacji zakładek " + ex.Message);
            }

            return await Task.FromResult(languagesTab);
        }

        /// <summary>
        /// Returns true only when at least one tab was mapped and written; null or empty input and
        /// any save failure give false, because SaveLanguagesAndReturn returns an empty list in all
        /// of those cases.
        /// </summary>
        public bool SaveLanguages(List<TabViewModel> languagesTab)
        {
            var tmpTabs = SaveLanguagesAndReturn(languagesTab);
            if (tmpTabs == null) return false;
            return tmpTabs.Any();
        }

        private void RemoveLanguageFiles()
        {
            // Scans only the top level of the application configuration folder. An IOException on
            // one file is logged and the loop continues; any other exception ends the loop and
            // reaches the catch in SaveLanguagesAndReturn, which then skips the write.
            foreach (var fname in PathsProvider.Directory.GetFiles(PathsProvider.Instance.AppConfigurationPath(), LanguageFileSearchPattern, SearchOption.TopDirectoryOnly))
            {
                if (File.Exists(fname))
                {
                    try { PathsProvider.File.Delete(fname); }
                    catch (IOException ex) { Logger.Error(ex, "Wystąpił problem z usunięciem pliku {fname}", fname); }
                }
            }
        }

        private List<WiazaniaJezykowe> SaveLanguagesAndReturn(List<TabViewModel> languagesTab)
        {
            // Null or empty input returns at once without touching the disk, so existing language
            // files stay as they are.
            if (languagesTab == null || !languagesTab.Any())
            {
                return new List<WiazaniaJezykowe>();
            }

            List<WiazaniaJezykowe> tmpTabs = new List<WiazaniaJezykowe>();

            try
            {
                // Mapping runs before any deletion, so a mapping failure leaves the current files
                // untouched.
                tmpTabs = Mapper.Map<List<TabViewModel>, List<WiazaniaJezykowe>>(languagesTab);
                // Old files are deleted before the new one is written; if the write then fails, no
                // language file remains and the next ReturnLanguagesWiazania call rebuilds the
                // defaults from the initializer.
                RemoveLanguageFiles();

                SerializeJsonTroughStreamFile(PathToLanguageFile, tmpTabs);

                // Turns a missing file into an exception so it is reported through the same catch
                // as every other save error.
                if (!File.Exists(PathToLanguageFile))
                    throw new Exception("No file found after serialization " + PathToLanguageFile);
                
                MessageClient?.SendInformation("Zakładki", "Zapisano wiązania");
                Logger.Debug("Zapisano wiązania  {Path}", PathToLanguageFile);

                return tmpTabs;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Błąd zapisu wiązań {Path}", PathToLanguageFile);
                MessageClient?.SendError("Zakładki", "Błąd zapisu wiazań " + e.Message);

                return new List<WiazaniaJezykowe>();
            }
        }
    }
}
