/*
 * Holds the editable state of a barcode element in a print template: position, rotation, narrow
 * bar width, scale, height and the encoded content, plus a display name, a type label and a
 * description. Setters raise change notifications through RaiseAndSetIfChanged only when the value
 * differs. The DataMember properties are what serialization stores; Id, FragmentType and the copy
 * and remove commands are left out.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Runtime.Serialization;
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions;
using ReactiveUI;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;

/// <summary>
/// The constructor copies this text into both FragmentType and FragmentName. Without the attribute,
/// First() throws and no instance can be created.
/// </summary>
[Description("Kod kreskowy")]
[DataContract]
public class Code128ElementViewModel : ActivatableViewModelBase<Code128ElementViewModel>, IBarCodeTemplateObject, IContentViewModel
{
    private string _rotation = IRotatibleTemplateObject.DefaultValue;

    /// <summary>
    /// Starting geometry for a new barcode: narrow bar width 1, scale 2 and height 1.
    /// </summary>
    private double _narrowBarWidth = 1D;

    private double _scale = 2D;

    private double _height = 1D;

    private string _content = string.Empty;

    private int _startPositionX = IPrintTemplateObject.DefaultValue;

    private int _startPositionY = IPrintTemplateObject.DefaultValue;

    private string _fragmentName = string.Empty;

    /// <inheritdoc />
    public Code128ElementViewModel()
    {
        Id = Guid.NewGuid().ToString();
        // FragmentName starts equal to FragmentType but is a DataMember that can be renamed.
        // FragmentType stays the fixed type label and is not serialized.
        FragmentType = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
        FragmentName = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
    }

    #region ISerializableTemplateObject

    [DataMember]
    public string Rotation
    {
        get => _rotation;
        set => this.RaiseAndSetIfChanged(ref _rotation, value);
    }

    [DataMember]
    public double NarrowBarWidth
    {
        get => _narrowBarWidth;
        set => this.RaiseAndSetIfChanged(ref _narrowBarWidth, value);
    }

    [DataMember]
    public double Scale
    {
        get => _scale;
        set => this.RaiseAndSetIfChanged(ref _scale, value);
    }

    [DataMember]
    public double Height
    {
        get => _height;
        set => this.RaiseAndSetIfChanged(ref _height, value);
    }

    [DataMember]
    public string Content
    {
        get => _content;
        set => this.RaiseAndSetIfChanged(ref _content, value);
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

    /// <summary>
    /// Free text kept apart from the class-level Description attribute, which only feeds
    /// FragmentType and FragmentName.
    /// </summary>
    private string _description = string.Empty;

    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
}
