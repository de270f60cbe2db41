/*
 * Builds every path the program uses from a few bases: the AppFolder folder inside the user's
 * local application data, Program Files (native and x86) and the system folder. The path methods
 * call each other, so logs, settings, templates and sessions all move if AppConfigurationPath
 * changes. The nested File and Directory classes pass calls straight to System.IO, and
 * CreateDirectories makes the folders the program writes to.
 */
using System;
using System.IO;

namespace OBDEREX.Desk.Common.Providers;

/// <summary>
/// The program's folders and files: configuration, logs, sessions and templates live under the
/// user's local application data folder (OBDEREX.Desk).
/// </summary>
public sealed class PathsProvider
{
    private const string AppFolder = "OBDEREX.Desk";

    /// <summary>
    /// One shared instance; the path methods keep no state, so each call works out its path again
    /// from the environment.
    /// </summary>
    public static PathsProvider Instance { get; } = new();

    /// <summary>File operations the callers route through the provider.</summary>
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);

        public static void Delete(string path) => System.IO.File.Delete(path);
    }

    /// <summary>Directory operations the callers route through the provider.</summary>
    public static class Directory
    {
        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption) =>
            System.IO.Directory.GetFiles(path, searchPattern, searchOption);
    }

    public static string PathCombine(params string[] parts) => Path.Combine(parts);

    public static string Temp() => Path.GetTempPath();

    public string Username() => Environment.UserName;

    /// <summary>
    /// The Create option makes the local application data folder if it is missing; the AppFolder
    /// subfolder itself is made only by CreateDirectories.
    /// </summary>
    public string AppConfigurationPath() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppFolder);

    public string AppConfigurationLogs() => Path.Combine(AppConfigurationPath(), "Logs");

    public string AppConfigurationPathFileLogging() => Path.Combine(AppConfigurationLogs(), "log.txt");

    public string SettingsJsonPath() => Path.Combine(AppConfigurationPath(), "settings.json");

    public string ModuleSignaturesConfigPath() => Path.Combine(AppConfigurationPath(), "signatures.json");

    public string LanguageConfiguration() => Path.Combine(AppConfigurationPath(), "languages.json");

    /// <summary>
    /// A search pattern for Directory.GetFiles, not a path: it matches languages.json and also
    /// names such as languagesPL.json.
    /// </summary>
    public string LanguageConfigurationSearch() => "languages*.json";

    public string PathToSzablony() => Path.Combine(AppConfigurationPath(), "Szablony");

    public string SessionDirectory() => Path.Combine(AppConfigurationPath(), "Sessions");

    public string ProgramFiles() => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

    /// <summary>
    /// The base folder comes first and the parts follow it; as with any Path.Combine call, a rooted
    /// part drops everything before it.
    /// </summary>
    public string PathCombineProgramFiles(params string[] parts) => Path.Combine([ProgramFiles(), .. parts]);

    public string PathCombineProgramFilesX86(params string[] parts) =>
        Path.Combine([Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), .. parts]);

    /// <summary>The system folder; <paramref name="x86"/> picks the 32-bit one.</summary>
    public string SystemPath(bool x86) =>
        Environment.GetFolderPath(x86 ? Environment.SpecialFolder.SystemX86 : Environment.SpecialFolder.System);

    public string PathCombineSystem(params string[] parts) => Path.Combine([SystemPath(false), .. parts]);

    public string PathCombineSystemX86(params string[] parts) => Path.Combine([SystemPath(true), .. parts]);

    /// <summary>Creates the folders the program writes to.</summary>
    public void CreateDirectories()
    {
        // CreateDirectory does nothing for a folder that already exists, so this can run at every
        // start; it also creates any missing parent folders.
        foreach (var dir in new[] { AppConfigurationPath(), AppConfigurationLogs(), PathToSzablony(), SessionDirectory() })
        {
            // Inside this class the names File and Directory mean the nested wrappers, which have
            // no CreateDirectory, so the call must be fully qualified.
            System.IO.Directory.CreateDirectory(dir);
        }
    }
}
