/*
 * Flattens a MessageViewModel for export. A null Id, Title or Message becomes "BRAK", and ??= also
 * writes that value back into the model. Each extra line in Messages is appended straight after
 * the main text, with no separator.
 */
using System;

namespace QUADARIO.Module.Common.Models;

public class PowiadomieniaEksport
{
    public PowiadomieniaEksport(MessageViewModel model)
    {
        Id = model.Id ??= "BRAK";
        Utworzono = model.Created;
        Tytul = model.Title ??= "BRAK";
        Powiadomienie = model.Message ??= "BRAK";
        foreach (var item in model?.Messages ?? Array.Empty<string>())
        {
            Powiadomienie += item;
        }
    }

    public string Powiadomienie { get; set; }
    public string Tytul { get; set; }
    public DateTime Utworzono { get; set; }
    public string Id { get; set; }
}
