/*
 * Tests CodeEditorViewModel's code completion. Offered builds the view model with a ZplEplParser,
 * answers every interaction the view would handle, and records the text of each completion item
 * offered after the typed text. Code starting with ^XA is expected to be detected as ZPL and
 * offered ^ commands, EPL code gets its own commands, and plain text gets none. The last test
 * moves the process's working folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Avalonia.Input;
using AvaloniaEdit.CodeCompletion;
using QUADARIO.CP.CodeEditor;
using QUADARIO.CP.PrinterPreview.Parsers;

// One working folder for the process: a test that moves it must not run beside the others.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TemplateEditor.Tests;

/// <summary>036's CodeEditorViewModel: completion offers the detected language's commands.</summary>
public class CodeEditorTests
{
    private static List<string> Offered(string code, string typed)
    {
        var vm = new CodeEditorViewModel { zplEplParser = new ZplEplParser() };
        var offered = new List<string>();
        // ReactiveUI fails an interaction that nobody handles, so each one gets a handler; only
        // the completion-data handler records anything.
        vm.ChangeTheme.RegisterHandler(x => x.SetOutput(x.Input.ToString()));
        vm.CreateCompletionWindow.RegisterHandler(x => x.SetOutput(Unit.Default));
        vm.ShowCompletionWindow.RegisterHandler(x => x.SetOutput(Unit.Default));
        vm.CompletionWindowInitJalizeWithCompletionData.RegisterHandler(x =>
        {
            offered.AddRange(x.Input.Select(c => c.Text));
            x.SetOutput(Unit.Default);
        });
        vm.Activator.Activate();
        vm.Code = code;
        // Waits for TextEntered to finish, so offered is complete when it is returned.
        vm.TextEntered.Execute(Tuple.Create<object, TextInputEventArgs>(null, new TextInputEventArgs { Text = typed })).Wait();
        if (code.StartsWith("^XA"))
            Assert.Equal("ZPL", vm.LanguageType);
        return offered;
    }

    [Fact]
    public void Zpl_code_gets_zpl_commands_for_the_typed_prefix()
    {
        var offered = Offered("^XA\n^\n^XZ", "^");

        Assert.Contains("^FO", offered);
        Assert.All(offered, x => Assert.StartsWith("^", x));
    }

    [Fact]
    public void Epl_code_gets_epl_commands_and_other_text_none()
    {
        Assert.Contains("q", Offered("N\nq\nP1", "q"));
        Assert.Empty(Offered("plain text", "^"));
    }

    [Fact]
    public async Task Started_from_another_folder_completion_and_preview_find_their_command_lists()
    {
        // Changing the working folder checks that command lists are still found when the process
        // starts elsewhere.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        _ = new OBDEREX.Desk.Win.WinStartup();

        Assert.Contains("^FO", Offered("^XA\n^\n^XZ", "^"));
        Assert.True(await new ZplEplParser().Parse("^XA\n^FO40,40\n^FDTekst\n^FS\n^XZ"));
    }
}
