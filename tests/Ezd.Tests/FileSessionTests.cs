/*
 * Runs ezd: links through the argument consumer against the shared EzdService and checks what a
 * user would see. The constructor puts an xdg-open script first on PATH that appends each path it
 * is asked to open to opened.txt, so OpenedFile reports the last local copy opened. The edit test
 * expects saves to be uploaded back to the store. The read-only test marks a document with a .tryb
 * file holding 1 and expects a read-only copy that is not uploaded. Other tests expect the
 * service's message for a bad token and a diff report for a compare link in EZD_COMPARE_DIR.
 */
using System.Text;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ezd.Tests;

/// <summary>
/// "ezd:" links for a document, through the argument consumer as the program hands them over.
/// The desktop's opener (xdg-open) is a script here that notes the file it was asked to open.
/// </summary>
public class FileSessionTests : IClassFixture<EzdServiceFixture>, IDisposable
{
    private readonly EzdService _service;
    private readonly string _opened;
    /// <summary>
    /// Saved at construction so Dispose can restore PATH. Each test gets its own instance, so PATH
    /// is changed and restored once per test.
    /// </summary>
    private readonly string _oldPath = Environment.GetEnvironmentVariable("PATH");
    private readonly RecordingMessages _messages = new();
    private readonly IContainer _container;

    public FileSessionTests(EzdServiceFixture fixture)
    {
        _service = fixture.Service;
        var bin = Directory.CreateTempSubdirectory("ezd-opener-").FullName;
        _opened = Path.Combine(bin, "opened.txt");
        var opener = Path.Combine(bin, "xdg-open");
        // The script appends its first argument, so the last line is always the most recent open.
        File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" >> '{_opened}'\n");
        // Only the owner gets read, write and execute. Without the execute bit the PATH lookup
        // would not run the script.
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + ":" + _oldPath);
        _container = Module.Build(_messages);
    }

    public void Dispose()
    {
        _container.Dispose();
        Environment.SetEnvironmentVariable("PATH", _oldPath);
    }

    private void Run(string link) => _container.Resolve<IArgumentConsumer>().Args(new[] { link });

    private string OpenedFile() => File.Exists(_opened) ? File.ReadAllLines(_opened).LastOrDefault() : null;

    [Fact]
    public void Edit_link_opens_the_copy_and_uploads_each_save()
    {
        var doc = _service.AddDocument("EDIT-TOKEN", "umowa.txt", Encoding.UTF8.GetBytes("pierwsza wersja"));

        Run($@"ezd:\\EDIT-TOKEN\{_service.Url}\c300\b100");

        Assert.True(Module.WaitFor(() => OpenedFile() != null));
        var copy = OpenedFile();
        Assert.Equal("pierwsza wersja", File.ReadAllText(copy));

        Thread.Sleep(1000); // the user saves some time after the editor opened
        File.WriteAllText(copy, "druga wersja");
        // The upload follows the save asynchronously, so the test waits up to 30 seconds for the
        // stored file to change.
        Assert.True(Module.WaitFor(() => File.ReadAllText(doc) == "druga wersja", 30));
    }

    [Fact]
    public void Read_only_link_does_not_upload()
    {
        var doc = _service.AddDocument("READ-TOKEN", "decyzja.txt", Encoding.UTF8.GetBytes("tylko do odczytu"));
        // A .tryb file holding 1 next to the document makes the service hand it out read-only.
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(doc), ".tryb"), "1");

        Run($@"ezd:\\READ-TOKEN\{_service.Url}\c300\b100");

        Assert.True(Module.WaitFor(() => OpenedFile() != null));
        var copy = OpenedFile();
        Assert.True(new FileInfo(copy).IsReadOnly);
        // Clears the read-only flag so the write succeeds; even then the change must not reach the
        // store.
        File.SetAttributes(copy, FileAttributes.Normal);
        File.WriteAllText(copy, "zmiana");
        // A fixed wait, because the test checks that an upload does not happen.
        Thread.Sleep(4000);
        Assert.Equal("tylko do odczytu", File.ReadAllText(doc));
    }

    [Fact]
    public void Bad_token_shows_the_service_error()
    {
        Run($@"ezd:\\NO-SUCH-DOCUMENT-TOKEN\{_service.Url}");

        Assert.True(Module.WaitFor(() => _messages.Has(m => m.Message != null && m.Message.Contains("Nieprawidłowy lub wygasły token"))));
        // OpenedFile returns null when the script never ran, because opened.txt then does not
        // exist.
        Assert.Null(OpenedFile());
    }

    [Fact]
    public void Compare_link_hands_both_documents_to_the_compare_program()
    {
        var reports = Directory.CreateTempSubdirectory("ezd-compare-").FullName;
        Environment.SetEnvironmentVariable("EZD_COMPARE_DIR", reports);
        _service.AddDocument("CMP-ONE", "pismo.txt", Encoding.UTF8.GetBytes("ala ma kota\n"));
        _service.AddDocument("CMP-TWO", "pismo.txt", Encoding.UTF8.GetBytes("ala ma psa\n"));

        Run($@"ezd:\\CMP-ONE\{_service.Url}\CMP-TWO");

        Assert.True(Module.WaitFor(() => Directory.GetFiles(reports).Length == 1));
        // A short pause after the report appears gives its writer time to finish before it is
        // read.
        Thread.Sleep(500);
        var report = File.ReadAllText(Directory.GetFiles(reports).Single());
        Assert.Contains("skryptDoPorownaniaPlikow.vbs", report);
        Assert.Contains("-ala ma kota", report);
        Assert.Contains("+ala ma psa", report);
        Assert.Null(OpenedFile());
    }
}
