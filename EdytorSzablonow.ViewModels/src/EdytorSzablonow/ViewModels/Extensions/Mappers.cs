using EdytorSzablonow.ViewModels.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

namespace EdytorSzablonow.ViewModels.Extensions;

/// <summary>
/// Mapery
/// </summary>
internal static class Mappers
{
    /// <summary>
    /// Mapuje Keyvaluepair do Typu szablonu
    /// </summary>
    public static TypSzablonu Map(this KeyValuePair<string, ITemplateTypeObject> kvp)
    {
        // Mapowania na model.
        return new TypSzablonu
        {
            Key = kvp.Key,
            Name = kvp.Value?.Name ?? String.Empty,
            Szerokosc = kvp.Value?.DefaultWidth ?? 0,
            Wysokosc = kvp.Value?.DefaultHeight ?? 0
        };
    }
}
