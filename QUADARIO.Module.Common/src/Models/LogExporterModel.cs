/*
 * Flattens a LogMessage into export columns, replacing a null or empty Id, Name, Lvl or Data with
 * the placeholder "BRAK". System keeps its initializer value unless the message has a non-empty
 * Tag.
 */
using System;

namespace QUADARIO.Module.Common.Models;

public class LogExporterModel
{
    public string IdLog { get; set; } = "BRAK";
    public string Nazwa { get; set; } = "BRAK";
    public DateTime Utworzono { get; set; }
    public string Dane { get; set; } = "BRAK";
    public string Poziom { get; set; } = "BRAK";
    public string System { get; set; } = "127.0.0.1";
    public LogExporterModel(LogMessage message)
    {
        IdLog = string.IsNullOrEmpty(message.Id) ? "BRAK" : message.Id;
        // Created is copied as it is, with no placeholder.
        Utworzono = message.Created;
        Nazwa = string.IsNullOrEmpty(message.Name) ? "BRAK" : message.Name;
        Poziom = string.IsNullOrEmpty(message.Lvl) ? "BRAK" : message.Lvl;
        Dane = string.IsNullOrEmpty(message.Data) ? "BRAK" : message.Data;
        if (!string.IsNullOrEmpty(message.Tag))
        {
            System = message.Tag;
        }
    }
}
