/*
 * Turns a saved print template back into editor list elements. ConvertToListElements walks
 * template.TemplateObjects in order and hands each one to ConvertToListElement. That method picks
 * a view model type from the interface the object implements and lets
 * TemplateObjectConverter.Convert build it. The whole loop runs inside
 * TaskExecutionHelper.ExecuteWithMessage, together with messageClient and two message texts, and
 * the resulting list comes back as a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Validation;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using QUADARIO.Module.Common.Helpers;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;

public static class PrintTemplateConverter
{

    private const string ModuleName = "Edytor szablonów - Import/Export danych szablonów";
    private static IMessageGroupClient MessageClient { get; set; }

    private static IPrintTemplateValidator TemplateValidator { get; set; }

    /// <summary>
    /// The returned list has one entry per template object, in the template's order. An object that
    /// matches no case still adds an entry, and that entry is null.
    /// </summary>
    public static Task<List<IListElement>> ConvertToListElements(IPrintTemplate template, IMessageGroupClient messageClient)
    {
        return TaskExecutionHelper.ExecuteWithMessage(() =>
        {
            var listaElementow = new List<IListElement>();
            foreach (var templateObject in template.TemplateObjects)
            {
                listaElementow.Add(ConvertToListElement(templateObject));
            }
            return listaElementow;
        }, messageClient, "Odtwarzenie sturktury szablonów zakończone powodzeniem",
            "Wystąpił problem podczas odtwarzania struktury szablonów");
    }

    private static IListElement ConvertToListElement(IPrintTemplateObject templateObject)
    {
        IListElement element = null;
        // Cases are tried from top to bottom, and the first interface the object implements
        // decides the view model. An object implementing two of these interfaces therefore becomes
        // the earlier one, and any other object leaves element null.
        switch (templateObject)
        {
            case IBarCodeTemplateObject bcTemplate:
                element = TemplateObjectConverter.Convert<KodKreskowyElementViewModel>(bcTemplate);
                break;
            case IQRCodeTemplateObject qr:
                element = TemplateObjectConverter.Convert<KodQrElementViewModel>(qr);
                break;
            case ILineTemplateObject line:
                element = TemplateObjectConverter.Convert<LiniaElementViewModel>(line);
                break;
            case IRectangleTemplateObject rectangle:
                element = TemplateObjectConverter.Convert<ProstokatElementViewModel>(rectangle);
                break;
            case ITextBoxTemplateObject textBox:
                element = TemplateObjectConverter.Convert<PoleTekstoweElementViewModel>(textBox);
                break;
        }
        return element;
    }
}
