/*
 * Extends the identity contract with a copy method typed to the concrete view model, which must
 * also be a print template object.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;

public interface IIdentityViewModel<TConcreteViewModel> : IIdentityViewModel
    where TConcreteViewModel : IPrintTemplateObject, IIdentityViewModel
{
    TConcreteViewModel CopyElement(TConcreteViewModel type);
}
