/*
 * Drives the signing module end to end through its argument consumer. Each test adds a document
 * under its own token to the class-wide service fixture and writes profile.txt into the service's
 * store. It then hands in a link built from that token and the service URL, and waits on the
 * messages the container's recorder collects. The PIN screen's Zatwierdz command is what lets the
 * waiting session go on past the PIN request. Using a separate token per test keeps the documents
 * of one test apart from another's in the shared service.
 */
using System.Reactive.Linq;
using System.Text;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.ViewModels;

namespace Ezd.Tests;

public class PinTests : IClassFixture<EzdServiceFixture>
{
    private readonly EzdService _service;

    public PinTests(EzdServiceFixture fixture) => _service = fixture.Service;

    [Fact]
    public async Task Pin_entered_on_the_pin_screen_reaches_the_bulk_signing_session()
    {
        var messages = new RecordingMessages();
        // The container is built around this recorder, so every message the session shows lands in
        // messages. The container is disposed when the test ends.
        using var container = Module.Build(messages);
        _service.AddDocument("HURT2-TOKEN", "a.xml", Encoding.UTF8.GetBytes("<a/>"));
        File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), "0A1B2C3D");

        // The link packs the token, the service URL and a last segment into one argument. The
        // consumer is expected to stop at the PIN request before it fetches any signing data.
        container.Resolve<IArgumentConsumer>().Args(new[] { $@"ezd:\\HURT2-TOKEN\{_service.Url}\a17" });
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message == "Proszę podać pin")));

        // A fresh PinViewModel is used rather than one resolved from the container. The session
        // still has to receive the PIN typed on it.
        var screen = new PinViewModel { Pin = "1234" };
        await screen.Zatwierdz.Execute();

        // the session goes on with the PIN: it asks the service and reaches the card (PKCS#11),
        // whose driver this machine does not have
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message == "Pobieranie danych do podpisu")));
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message.StartsWith("Nie znaleziono właściwego sterownika czytnika kart"))));
        // Confirming clears the screen's Pin to an empty string, so the PIN does not stay on the
        // screen.
        Assert.Equal(string.Empty, screen.Pin);
    }

    [Fact]
    public async Task Message_naming_a_file_with_pin_dot_does_not_start_bulk_signing()
    {
        var messages = new RecordingMessages();
        using var container = Module.Build(messages);
        _service.AddDocument("HURT2-SPIN-TOKEN", "a.xml", Encoding.UTF8.GetBytes("<a/>"));
        File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), "0A1B2C3D");

        container.Resolve<IArgumentConsumer>().Args(new[] { $@"ezd:\\HURT2-SPIN-TOKEN\{_service.Url}\a17" });
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message == "Proszę podać pin")));

        // the status line the session shows while signing a document named spin.xml
        container.Resolve<OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.SessionManager>()
            .SendMessage($"Trwa podpisywanie dokumentu {Environment.NewLine}spin.xml");
        // Read before the PIN is confirmed but asserted only afterwards. This shows the status
        // line sent while the session waited did not start the signing on its own.
        var startedBeforePin = messages.Has(m => m.Message == "Pobieranie danych do podpisu");

        await new PinViewModel { Pin = "1234" }.Zatwierdz.Execute();
        Assert.False(startedBeforePin);
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message == "Pobieranie danych do podpisu")));
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message.StartsWith("Nie znaleziono właściwego sterownika czytnika kart"))));
    }

    [Fact]
    public async Task Bulk_signing_that_fails_at_the_card_is_not_shown_as_done()
    {
        var messages = new RecordingMessages();
        using var container = Module.Build(messages);
        _service.AddDocument("HURT2-FAIL-TOKEN", "a.xml", Encoding.UTF8.GetBytes("<a/>"));
        File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), "0A1B2C3D");

        container.Resolve<IArgumentConsumer>().Args(new[] { $@"ezd:\\HURT2-FAIL-TOKEN\{_service.Url}\a17" });
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message == "Proszę podać pin")));
        await new PinViewModel { Pin = "1234" }.Zatwierdz.Execute();

        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message.StartsWith("Nie znaleziono właściwego sterownika czytnika kart"))));
        // Waiting for Sessions to be empty first makes the success check below run only after the
        // failed session has ended.
        Assert.True(Module.WaitFor(() => container.Resolve<OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.SessionManager>().Sessions.Count == 0));
        Assert.False(messages.Has(m => m.Message == "Zadanie wykonane pomyślnie"));
    }
}
