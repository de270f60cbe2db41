/*
 * Checks, case by case, how SessionManager.GetSessionType maps each AddInModes value to a
 * SessionType. Also checks that a link with an unrecognised mode produces a user message through a
 * container from Module.Build.
 */
using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

namespace Ezd.Tests;

public class SessionManagerTests
{
    [Theory]
    [InlineData(AddInModes.DEFAULT, SessionType.SessionFile)]
    [InlineData(AddInModes.PRINT, SessionType.SessionPrintBarcode)]
    [InlineData(AddInModes.PODPIS, SessionType.SessionPodpisInvoker)]
    [InlineData(AddInModes.USTAWIENIA, SessionType.SessionUstawienia)]
    [InlineData(AddInModes.PODPIS_DOMAIN, SessionType.SessionPodpis)]
    [InlineData(AddInModes.PODPIS_HURT, SessionType.SessionPodpisHInvoker)]
    [InlineData(AddInModes.PODPIS_DOMAIN_HURT, SessionType.SessionPodpisHurt)]
    [InlineData(AddInModes.PODPIS_HURT2, SessionType.SessionPodpisHurtV2)]
    public void Mode_picks_session(AddInModes mode, SessionType expected)
    {
        Assert.Equal(expected, SessionManager.GetSessionType(mode));
    }

    [Fact]
    public void Unknown_mode_link_is_reported_to_the_user()
    {
        var messages = new RecordingMessages();
        using var container = Module.Build(messages);
        var consumer = container.Resolve<OBDEREX.Desk.Abstraction.Interfaces.IArgumentConsumer>();

        // a19 has no mode mapping, so the consumer must report the unsupported mode through the
        // recorded messages.
        consumer.Args(new[] { @"ezd:\\TOKEN0123456789012345\http://127.0.0.1:9/AddInProxy.svc\a19" });

        Assert.True(messages.Has(m => m.Message.Contains("Nieobsługiwany tryb pracy")));
    }
}
