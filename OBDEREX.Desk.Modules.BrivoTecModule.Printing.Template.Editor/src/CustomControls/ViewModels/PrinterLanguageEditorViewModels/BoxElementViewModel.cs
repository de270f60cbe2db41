/*
 * Holds the editable state of a rectangle element in a print template: start and end corner
 * coordinates, line thickness, a display name, a type label and a free description. Every property
 * setter goes through RaiseAndSetIfChanged, which raises a change notification only when the new
 * value differs, so bound views refresh without redundant events. Properties marked DataMember are
 * the ones serialization stores; Id and the copy and remove commands are not among them.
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
/// The constructor reads this attribute's text by reflection into FragmentType and FragmentName,
/// and First() throws if the attribute is removed, so it has to stay on the class.
/// </summary>
[Description("Prostokąt")]
[DataContract]
public class BoxElementViewModel : ActivatableViewModelBase<BoxElementViewModel>, IRectangleTemplateObject, IIdentityViewModel
{
    private int _endingPositionX = IPrintTemplateObject.DefaultValue;

    private int _endingPositionY = IPrintTemplateObject.DefaultValue;

    /// <summary>
    /// Starts from the shared default thickness, but the constructor immediately replaces it with
    /// 1.
    /// </summary>
    private int _lineThickness = IGraphicalTemplateObject.DefaultLineThickness;

    private int _startPositionX = IPrintTemplateObject.DefaultValue;

    private int _startPositionY = IPrintTemplateObject.DefaultValue;

    private string _fragmentName = string.Empty;

    /// <inheritdoc />
    public BoxElementViewModel()
    {
        // Each new instance gets a fresh GUID string, so two elements created this way never share
        // an Id.
        Id = Guid.NewGuid().ToString();
        LineThickness = 1;
        FragmentType = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
        FragmentName = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
    }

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
    public string FragmentType
    {
        get => _fragmentType;
        set => this.RaiseAndSetIfChanged(ref _fragmentType, value);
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

    [DataMember]
    public string FragmentName
    {
        get => _fragmentName;
        set => this.RaiseAndSetIfChanged(ref _fragmentName, value);
    }

    /// <inheritdoc />
    public string Id { get; protected set; }

    /// <inheritdoc />
    public ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }

    /// <inheritdoc />
    public ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }

    /// <summary>
    /// Declared after its property and stays null until the constructor assigns FragmentType.
    /// Unlike in the other element view models, FragmentType here is a DataMember and is
    /// serialized.
    /// </summary>
    private string _fragmentType;

    private string _description = string.Empty;
    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
}
