using System.Collections.Generic;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Extensions;

/// <summary>
/// Maps an entry of IMetaTagDataBase.GetTemplateTypes() to the wizard's model (as 001's Mappers).
/// </summary>
public static class Mappers
{
    public static DostepneTypSzablonow Map(this KeyValuePair<string, ITemplateTypeObject> kvp)
    {
        return new DostepneTypSzablonow
        {
            Key = kvp.Key,
            Name = kvp.Value?.Name ?? string.Empty,
            Szerokosc = kvp.Value?.DefaultWidth ?? 0,
            Wysokosc = kvp.Value?.DefaultHeight ?? 0
        };
    }
}
