/*
 * Sends four events through a logger whose sink writes to the log table. It then reads them back
 * per system to check the level, the source name, the rendered text and how each event's system is
 * chosen.
 */
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;
using OBDEREX.Desk.Persistence.SqlLite.Sinks;
using Serilog;
using Serilog.Context;

namespace Persistence.Tests;

public class LogRepositorySinkTests
{
    [Fact]
    public async Task Log_events_reach_table_lm_with_their_system_tag()
    {
        using var db = new TempDatabase();
        // FromLogContext is what carries the pushed Tag property into each event. The logger, and
        // with it the sink, is disposed at the end of this block, before the repository reads the
        // table.
        using (var logger = new LoggerConfiguration().Enrich.FromLogContext().WriteTo.LogRepository(db.Bootstrap).CreateLogger())
        {
            using (LogContext.PushProperty("Tag", "GARVATRA"))
                logger.ForContext<LogRepositorySinkTests>().Error(new InvalidOperationException("awaria"), "Otwieranie {Plik}", "a.docx");
            // This event has no Tag. The test expects it under BrivoTecFm, so the system follows
            // from this source context's namespace.
            logger.ForContext("SourceContext", "OBDEREX.Desk.Modules.BrivoTecModule.Services.Pobieranie").Information("Pobrano");
            logger.Information("Start");
            // An empty message is not stored: four events are logged but the total below is 3.
            logger.Information("");
        }

        using var repository = new LogRepository(db.Bootstrap);
        var garvatra = Assert.Single(await repository.GetLogs(EzdSystemType.EzdGarvatra));
        Assert.Equal("error", garvatra.Lvl);
        Assert.Equal(typeof(LogRepositorySinkTests).FullName, garvatra.Name);
        Assert.StartsWith("Otwieranie \"a.docx\"", garvatra.Data);
        Assert.Contains("awaria", garvatra.Data);
        Assert.Equal("Pobrano", Assert.Single(await repository.GetLogs(EzdSystemType.BrivoTecFm)).Data);
        Assert.Equal("Start", Assert.Single(await repository.GetLogs(EzdSystemType.Desk)).Data);
        Assert.Equal(3, await repository.CountAsync(EzdSystemType.All));
    }
}
