/*
 * Extends the template base fields with a getter-only list of its elements, typed as the base
 * element interface.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

public interface IPrintTemplate : IPrintTemplateBase
{
    List<IPrintTemplateObject> TemplateObjects { get; }
}
