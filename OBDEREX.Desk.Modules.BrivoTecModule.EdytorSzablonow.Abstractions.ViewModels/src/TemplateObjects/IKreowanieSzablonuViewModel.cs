/*
 * Exposes a read-only IProjektowanieSzablonuViewModel through the ProjektSzablonu property.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;

public interface IKreowanieSzablonuViewModel
{
    public IProjektowanieSzablonuViewModel ProjektSzablonu { get; }
}
