using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Converters;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

/// <summary>
/// The designer's element kinds: their names (the [Description] of each element view model), a new
/// element by name, and a copy of an element (or of a read template object) as an element view
/// model. Written from its callers: TemplateCreatorViewModel and TemplateCreatorView.
/// </summary>
public static class TemplateElementHelper
{
    private static readonly Type[] ElementTypes =
    {
        typeof(TextBoxElementViewModel),
        typeof(Code128ElementViewModel),
        typeof(QRCodeElementViewModel),
        typeof(LineElementViewModel),
        typeof(BoxElementViewModel),
    };

    public static List<string> Elements { get; } = ElementTypes.Select(ElementName).ToList();

    /// <summary>
    /// Throws for a name that is not one of <see cref="Elements"/>.
    /// </summary>
    public static IIdentityViewModel CreateTemplateElement(string elementType)
    {
        var type = ElementTypes.FirstOrDefault(x => ElementName(x) == elementType)
                   ?? throw new ArgumentException($"Nieznany typ elementu {elementType}", nameof(elementType));
        return (IIdentityViewModel)System.Activator.CreateInstance(type);
    }

    /// <summary>
    /// A new element (with its own Id) holding the values of the given one.
    /// </summary>
    public static IIdentityViewModel CopyTemplateElement(IPrintTemplateObject element) => element switch
    {
        IBarCodeTemplateObject x => TemplateObjectConverter.Convert<Code128ElementViewModel>(x),
        IQRCodeTemplateObject x => TemplateObjectConverter.Convert<QRCodeElementViewModel>(x),
        ITextBoxTemplateObject x => TemplateObjectConverter.Convert<TextBoxElementViewModel>(x),
        ILineTemplateObject x => TemplateObjectConverter.Convert<LineElementViewModel>(x),
        IRectangleTemplateObject x => TemplateObjectConverter.Convert<BoxElementViewModel>(x),
        _ => throw new ArgumentException($"Nieobsługiwany element {element?.GetType().Name}", nameof(element))
    };

    private static string ElementName(Type type) => type.GetCustomAttribute<DescriptionAttribute>()!.Description;
}
