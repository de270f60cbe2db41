/*
 * Typed template whose element list is narrowed to one element class and made settable, hiding the
 * untyped getter-only list with new.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

public interface IPrintTemplate<TPrintTemplateObject> : IPrintTemplate where TPrintTemplateObject : class, IPrintTemplateObject
{
    new List<TPrintTemplateObject> TemplateObjects { get; set; }
}
