/*
 * Holds the editable state of a straight-line element in a print template: start and end points,
 * line thickness, a Horizontal flag, and a display name, a type label and a description. Setters
 * go through RaiseAndSetIfChanged, so views hear of a change only when a value differs. DataMember
 * properties are serialized; Id, FragmentType and the copy and remove commands are not.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Runtime.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;

/// <summary>
/// The constructor copies this text into FragmentType and FragmentName, and First() throws if the
/// attribute is missing.
/// </summary>
[Description("Linia")]
[DataContract]
public class LineElementViewModel : ActivatableViewModelBase<LineElementViewModel>, ILineTemplateObject, IIdentityViewModel
{
    private int _endingPositionX = IPrintTemplateObject.DefaultValue;

    private int _endingPositionY = IPrintTemplateObject.DefaultValue;

    /// <summary>
    /// The constructor overrides this default with 1 for every new line.
    /// </summary>
    private int _lineThickness = IGraphicalTemplateObject.DefaultLineThickness;

    private int _startPositionX = IPrintTemplateObject.DefaultValue;

    private int _startPositionY = IPrintTemplateObject.DefaultValue;

    private string _fragmentName = string.Empty;

    /// <summary>
    /// Defaults to true, so a new line starts out horizontal. It is a separate serialized flag, not
    /// derived from the start and end coordinates.
    /// </summary>
    private bool _horizontal = true;

    /// <inheritdoc />
    public LineElementViewModel()
    {
        // A fresh GUID string per instance gives each line its own Id.
        Id = Guid.NewGuid().ToString();
        LineThickness = 1;
        FragmentType = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
        FragmentName = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
    }

    #region ISerializableTemplateObject

    [DataMember]
    public int EndingPositionX
    {
        get => _endingPositionX;
        set => this.RaiseAndSetIfChanged(ref _endingPositionX, value);
    }

    [DataMember]
    public int EndingPositionY
    {
        get => _endingPositionY;
        set => this.RaiseAndSetIfChanged(ref _endingPositionY, value);
    }

    [DataMember]
    public int LineThickness
    {
        get => _lineThickness;
        set => this.RaiseAndSetIfChanged(ref _lineThickness, value);
    }

    [DataMember]
    public int StartPositionX
    {
        get => _startPositionX;
        set => this.RaiseAndSetIfChanged(ref _startPositionX, value);
    }

    [DataMember]
    public int StartPositionY
    {
        get => _startPositionY;
        set => this.RaiseAndSetIfChanged(ref _startPositionY, value);
    }
    #endregion

    /// <inheritdoc />
    [DataMember]
    public string FragmentName
    {
        get => _fragmentName;
        set => this.RaiseAndSetIfChanged(ref _fragmentName, value);
    }

    /// <inheritdoc />
    public string Id { get; protected set; }

    /// <inheritdoc />
    public string FragmentType { get; set; }

    /// <inheritdoc />
    public ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }

    /// <inheritdoc />
    public ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }
    [DataMember]
    public bool Horizontal
    {
        get => _horizontal;
        set => this.RaiseAndSetIfChanged(ref _horizontal, value);
    }

    /// <summary>
    /// Free text stored separately from the class-level Description attribute.
    /// </summary>
    private string _description = string.Empty;

    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
}
