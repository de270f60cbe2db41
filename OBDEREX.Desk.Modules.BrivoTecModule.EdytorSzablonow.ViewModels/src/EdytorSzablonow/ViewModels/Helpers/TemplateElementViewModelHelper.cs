using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;

/// <summary>
/// Creates and copies the wizard's element view models (written from its callers: the elements'
/// Clone and the design tab's add / copy commands).
/// </summary>
public static class TemplateElementViewModelHelper
{
    public static TElement Create<TElement>() where TElement : class, IListElement, new() => new TElement();

    /// <summary>
    /// A new element of the same kind with the same values; null for an unknown kind.
    /// </summary>
    public static IListElement CopyTemplateElement(IPrintTemplateObject element) => element switch
    {
        IBarCodeTemplateObject barCode => TemplateObjectConverter.Convert<KodKreskowyElementViewModel>(barCode),
        IQRCodeTemplateObject qr => TemplateObjectConverter.Convert<KodQrElementViewModel>(qr),
        ILineTemplateObject line => TemplateObjectConverter.Convert<LiniaElementViewModel>(line),
        IRectangleTemplateObject rectangle => TemplateObjectConverter.Convert<ProstokatElementViewModel>(rectangle),
        ITextBoxTemplateObject text => TemplateObjectConverter.Convert<PoleTekstoweElementViewModel>(text),
        _ => null
    };
}
