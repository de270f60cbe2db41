/*
 * Runs LanguagesProvider against a temporary folder: the constructor points XDG_DATA_HOME at it
 * and creates the configuration folder, and Dispose deletes it. The tests save tabs and read them
 * back, and check that the default palettes are used when no file exists. They also check that
 * malformed JSON gives an empty list, that other files in the folder are removed on save, and that
 * an empty list writes nothing. The "app data" collection keeps these tests from running in
 * parallel with the designer tests, because the environment variable applies to the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using Serilog;

namespace LanguageEditor.Tests;

/// <summary>
/// The languages JSON under a temporary application-data folder (the provider also clears old
/// languages*.json files there).
/// </summary>
[Collection("app data")]
public class LanguagesProviderTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test starts in its own empty folder with
    /// no languages file.
    /// </summary>
    private readonly string _home = Directory.CreateTempSubdirectory("lang-editor").FullName;

    public LanguagesProviderTests()
    {
        // Set before any PathsProvider path is taken, so the files the tests touch land under the
        // temporary folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        Directory.CreateDirectory(PathsProvider.Instance.AppConfigurationPath());
    }

    public void Dispose() => Directory.Delete(_home, true);

    /// <summary>
    /// Each call builds a provider from scratch with a sinkless logger, null as the second
    /// argument, a mapper from LanguagesMappingProfile and a fresh LanguageInitializer. A load
    /// therefore never sees state held by the provider that saved.
    /// </summary>
    private static LanguagesProvider NewProvider() =>
        new(new LoggerConfiguration().CreateLogger(), null,
            new MapperConfiguration(c => c.AddProfile<LanguagesMappingProfile>()).CreateMapper(),
            new LanguageInitializer());

    [Fact]
    public void Saved_tabs_come_back_from_the_languages_json()
    {
        var tabs = new LanguageInitializer().InitTabs();
        var tab = new TabViewModel { Header = "Deutsch" };
        var element = new InputAggregateViewModel { Nazwa = "Deutsch1", PrefixStart = "^XA", PrefixStop = "^XZ", SeparatorTag = ";" };
        element.SelectedFieldType = element.FiledTypes.Single(x => x.Nazwa == "Kod QR");
        // Builds the properties in order: text ^FO, range value 5 from 1 to 9 named X, a
        // separator, select B from A and B named Kolor, and a separator with a new line. The
        // Collection check below expects that same order back.
        element.AddText("^FO").AddRange(5, 1, 9, "X").AddSeparator().AddSelect("B", ["A", "B"], "Kolor").AddSeparator(true);
        tab.SourceOfControls.Add(element);
        tabs.Add(tab);

        Assert.True(NewProvider().SaveLanguages(tabs));
        Assert.Contains("Deutsch1", File.ReadAllText(PathsProvider.Instance.LanguageConfiguration()));

        var loaded = NewProvider().ReturnLanguages();

        // The loaded tabs match the three saved ones in order, the defaults first and the added
        // tab last.
        Assert.Equal(new[] { "ZPL", "EPL", "Deutsch" }, loaded.Select(x => x.Header));
        Assert.Equal(tabs[0].SourceOfControls.Select(x => x.Nazwa), loaded[0].SourceOfControls.Select(x => x.Nazwa));
        var back = loaded[2].SourceOfControls.Single();
        Assert.Equal(("Deutsch1", "^XA", "^XZ", ";", "Kod QR"), (back.Nazwa, back.PrefixStart, back.PrefixStop, back.SeparatorTag, back.SelectedFieldType.Nazwa));
        Assert.Collection(back.SourceOfTypes,
            x => Assert.Equal("^FO", Assert.IsType<InputTextPropertyViewModel>(x).Value),
            x =>
            {
                var range = Assert.IsType<InputRangePropertyViewModel>(x);
                Assert.Equal((5, 1, 9, "X"), (range.Value, range.Start, range.End, range.Name));
            },
            x => Assert.False(Assert.IsType<InputSeparatorPropertyViewModel>(x).IsnNewLine),
            x =>
            {
                var select = Assert.IsType<InputSelectPropertyViewModel>(x);
                Assert.Equal(("B", "Kolor"), (select.Value, select.Name));
                Assert.Equal(new[] { "A", "B" }, select.SourceOfValues);
            },
            x => Assert.True(Assert.IsType<InputSeparatorPropertyViewModel>(x).IsnNewLine));
    }

    [Fact]
    public void Without_a_languages_json_the_default_palettes_are_written_and_returned()
    {
        var loaded = NewProvider().ReturnLanguages();

        Assert.Equal(new[] { "ZPL", "EPL" }, loaded.Select(x => x.Header));
        Assert.True(File.Exists(PathsProvider.Instance.LanguageConfiguration()));
    }

    [Fact]
    public async Task A_malformed_languages_json_gives_an_empty_list()
    {
        File.WriteAllText(PathsProvider.Instance.LanguageConfiguration(), "[{\"Nazwa\": \"ZPL\",,}]");

        // Both the synchronous and the async load give an empty list for unparsable JSON, rather
        // than throwing or falling back to the defaults.
        Assert.Empty(NewProvider().ReturnLanguages());
        Assert.Empty(await NewProvider().ReturnLanguagesAsync());
    }

    [Fact]
    public void Saving_replaces_older_language_files()
    {
        var old = Path.Combine(PathsProvider.Instance.AppConfigurationPath(), "languages_old.json");
        File.WriteAllText(old, "[]");

        // The old file is not the languages file, so its removal shows that saving clears other
        // language files in the folder.
        NewProvider().SaveLanguages(new LanguageInitializer().InitTabs());

        Assert.False(File.Exists(old));
        Assert.True(File.Exists(PathsProvider.Instance.LanguageConfiguration()));
    }

    [Fact]
    public void Nothing_to_save_writes_nothing()
    {
        // An empty list returns false and leaves no file, unlike a first load, which writes the
        // defaults.
        Assert.False(NewProvider().SaveLanguages([]));
        Assert.False(File.Exists(PathsProvider.Instance.LanguageConfiguration()));
    }
}
