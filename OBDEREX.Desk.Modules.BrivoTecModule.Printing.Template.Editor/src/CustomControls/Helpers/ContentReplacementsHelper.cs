/*
 * Builds one cached list of template types from TemplateContentReplacements.TemplateTypes and
 * looks types up by exact name to get their default design size and replacement placeholders.
 * AssignReplacements resets a TemplateCreatorViewModel for its chosen type, and
 * CheckContentReplacement highlights the placeholders whose token appears in an object's content.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Converters;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

public static class ContentReplacementsHelper
{
    private static List<TemplateTypeViewModel> TemplateTypes = 
        TemplateContentReplacements.TemplateTypes.Select(x => TemplateReplacementObjectConverter.Convert<TemplateTypeViewModel, ContentReplacementViewModel>(x, a => new ContentReplacementViewModel(a.ReplacementName, a.ReplacementValue, a.Required))).ToList();

    public static List<string> GetTemplateTypes()
    {
        return TemplateTypes
            .Select(x => x.Name)
            .ToList();
    }

    /// <summary>
    /// The name must match an existing type, because the lookup result is used without a null
    /// check; the same holds for the height getter.
    /// </summary>
    public static int GetDefaultDesignWidth(string name)
    {
        return GetTemplateType(name).DefaultWidth;
    }

    public static int GetDefaultDesignHeight(string name)
    {
        return GetTemplateType(name).DefaultHeight;
    }

    public static List<ContentReplacementViewModel> GetTemplateElements(string name)
    {
        // Yields null instead of throwing when no type has this name.
        return GetTemplateType(name)?.ContentReplacementModels;
    }

    private static TemplateTypeViewModel GetTemplateType(string name)
    {
        // The match is exact and case-sensitive; if two types share a name, the first one in the
        // list wins.
        return TemplateTypes
            .FirstOrDefault(x => x.Name == name);
    }

    public static void AssignReplacements(this TemplateCreatorViewModel templateCreator)
    {
        if (templateCreator is null)
        {
            return;
        }

        // This is null for an empty or unknown type, and the loop below treats it as an empty
        // list.
        var values = GetTemplateElements(templateCreator.TemplateType);

        // The size is only reset when a type is set, which keeps the size getters from running on
        // an empty name.
        if (!string.IsNullOrEmpty(templateCreator.TemplateType))
        {
            templateCreator.DesignWidth = GetDefaultDesignWidth(templateCreator.TemplateType);
            templateCreator.DesignHeight = GetDefaultDesignHeight(templateCreator.TemplateType);
        }

        // The list is cleared first so it holds only the placeholders of the current type; the
        // items added are the cached instances, so flags set on them carry over to later calls.
        templateCreator.ContentReplacements.Clear();

        foreach (var value in values ?? new List<ContentReplacementViewModel>())
        {
            templateCreator.ContentReplacements.Add(value);
        }
    }

    public static void CheckContentReplacement<TContentViewModel>(this TemplateCreatorViewModel templateCreator, IContentTemplateObject contentViewModel)
    {
        // Each token is matched as a substring of the content, including its @ marks, and a match
        // only ever sets the flag to true.
        foreach (var contentReplacement in templateCreator.ContentReplacements.Where(x => contentViewModel.Content.Contains(x.ReplacementValue)))
        {
            ((ContentReplacementViewModel)contentReplacement).IsHighlighted = true;
        }
    }
}
