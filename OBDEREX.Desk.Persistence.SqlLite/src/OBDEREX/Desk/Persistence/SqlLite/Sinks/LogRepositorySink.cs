using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace OBDEREX.Desk.Persistence.SqlLite.Sinks
{
    /// <summary>
    /// Serilog sink that stores each event as a LogModel in table lm (what the "Logi" screen
    /// reads). Tag is the event's "Tag" property (e.g. "GARVATRA"), else the system of the module
    /// the source context belongs to, else "Desk". Events that fail LogModel.IsValid are skipped.
    /// </summary>
    public sealed class LogRepositorySink : ILogEventSink
    {
        private readonly IDatabaseBootstrap _databaseBootstrap;

        public LogRepositorySink(IDatabaseBootstrap databaseBootstrap)
        {
            _databaseBootstrap = databaseBootstrap ?? throw new ArgumentNullException(nameof(databaseBootstrap));
        }

        public void Emit(LogEvent logEvent)
        {
            var model = ToLogModel(logEvent);
            if (!model.IsValid()) return;

            _databaseBootstrap.Initjalize();
            using var repository = new LogRepository(_databaseBootstrap);
            repository.Add(model);
        }

        public static LogModel ToLogModel(LogEvent logEvent)
        {
            var sourceContext = Text(logEvent, Constants.SourceContextPropertyName);
            var data = logEvent.RenderMessage();
            if (logEvent.Exception != null) data += Environment.NewLine + logEvent.Exception;
            return new LogModel
            {
                Created = logEvent.Timestamp.LocalDateTime,
                Name = string.IsNullOrEmpty(sourceContext) ? "OBDEREX.Desk" : sourceContext,
                Lvl = logEvent.Level.ToString(),
                Data = data,
                Tag = Text(logEvent, "Tag") ?? SystemOf(sourceContext)
            };
        }

        private static string SystemOf(string? sourceContext)
        {
            if (sourceContext?.StartsWith("OBDEREX.Desk.Modules.EzdGarvatra", StringComparison.Ordinal) == true)
                return nameof(EzdSystemType.GARVATRA);
            if (sourceContext?.StartsWith("OBDEREX.Desk.Modules.BrivoTecModule", StringComparison.Ordinal) == true)
                return nameof(EzdSystemType.BrivoTec);
            return nameof(EzdSystemType.Desk);
        }

        private static string? Text(LogEvent logEvent, string property)
        {
            if (!logEvent.Properties.TryGetValue(property, out var value)) return null;
            return value is ScalarValue { Value: string text } ? text : value.ToString();
        }
    }

    public static class LogRepositorySinkExtensions
    {
        /// <summary>
        /// Writes the log events to the program's database (DatabaseBootstrap.Default unless one is
        /// given).
        /// </summary>
        public static LoggerConfiguration LogRepository(this LoggerSinkConfiguration writeTo,
            IDatabaseBootstrap? databaseBootstrap = null,
            LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum)
        {
            return writeTo.Sink(new LogRepositorySink(databaseBootstrap ?? DatabaseBootstrap.Default), restrictedToMinimumLevel);
        }
    }
}
