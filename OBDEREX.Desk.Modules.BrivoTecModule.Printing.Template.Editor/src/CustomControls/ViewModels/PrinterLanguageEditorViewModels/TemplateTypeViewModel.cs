/*
 * Describes a template type: its display name, key, default height and width, and the content
 * replacement entries that belong to it. Its plain auto-properties raise no change notifications,
 * unlike the element view models.
 */
using System.Collections.Generic;
using System.Linq;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.ContentReplacement;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;

public class TemplateTypeViewModel : ITemplateTypeObject<ContentReplacementViewModel>
{
    public string Name { get; set; }

    public string Key { get; set; }

    public int DefaultHeight { get; set; }

    public int DefaultWidth { get; set; }

    public List<ContentReplacementViewModel> ContentReplacementModels { get; set; }

    /// <summary>
    /// Builds a new list on each read, so adding to the result leaves ContentReplacementModels
    /// unchanged. Cast throws ArgumentNullException while the list is null, as it is after the
    /// parameterless constructor.
    /// </summary>
    List<IContentReplacementObject> ITemplateTypeObject.ContentReplacementModels => ContentReplacementModels.Cast<IContentReplacementObject>().ToList();

    public TemplateTypeViewModel()
    {

    }

    /// <summary>
    /// Stores the given list by reference, so the caller's later changes to it show through
    /// ContentReplacementModels.
    /// </summary>
    public TemplateTypeViewModel(string name, string key, int defaultHeight, int defaultWidth, List<ContentReplacementViewModel> contentReplacementModels)
    {
        Name = name;
        Key = key;
        DefaultHeight = defaultHeight;
        DefaultWidth = defaultWidth;
        ContentReplacementModels = contentReplacementModels;
    }

    /// <summary>
    /// Any display that falls back to ToString shows the template type's Name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
