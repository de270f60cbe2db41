/*
 * Gives a print template object a read-only string Id; the interface declares no setter.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;

public interface IIdentityViewModel : IPrintTemplateObject
{
    public string Id { get; }
}
