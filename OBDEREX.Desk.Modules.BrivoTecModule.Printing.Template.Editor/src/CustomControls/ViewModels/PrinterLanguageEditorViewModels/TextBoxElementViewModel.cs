/*
 * Holds the editable state of a text element in a print template: position, rotation, font size,
 * the multiline, bold and reverse flags, scale and the text content, along with a display name, a
 * type label and a description. Every setter uses RaiseAndSetIfChanged, raising a change
 * notification only when the value differs. DataMember properties are the serialized ones; Id,
 * FragmentType and the copy and remove commands are not.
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
/// The constructor copies this text into FragmentType and FragmentName, and First() throws if the
/// attribute is removed.
/// </summary>
[Description("Pole tekstowe")]
[DataContract]
public class TextBoxElementViewModel : ActivatableViewModelBase<TextBoxElementViewModel>, ITextBoxTemplateObject, IContentViewModel
{
    private string _rotation = IRotatibleTemplateObject.DefaultValue;

    /// <summary>
    /// Rotation and font size are strings seeded from the interface defaults rather than numbers.
    /// </summary>
    private string _fontSize = IFontSizeTemplateObject.DefaultValue;

    private bool _isMultiline;

    private bool _isBold;

    private bool _isReverse;

    /// <summary>
    /// Has no initializer, so a new text element starts with scale 0, unlike the barcode element,
    /// which starts at 2.
    /// </summary>
    private double _scale;

    private string _content = string.Empty;

    private int _startPositionX = IPrintTemplateObject.DefaultValue;

    private int _startPositionY = IPrintTemplateObject.DefaultValue;

    private string _fragmentName = string.Empty;

    /// <inheritdoc />
    public TextBoxElementViewModel()
    {
        // A fresh GUID string per instance gives each element its own Id.
        Id = Guid.NewGuid().ToString();
        FragmentType = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
        // FragmentName begins as the type label but is serialized and can be renamed, whereas
        // FragmentType keeps the label and is not serialized.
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
    public string FontSize
    {
        get => _fontSize;
        set => this.RaiseAndSetIfChanged(ref _fontSize, value);
    }

    [DataMember]
    public bool IsMultiline
    {
        get => _isMultiline;
        set => this.RaiseAndSetIfChanged(ref _isMultiline, value);
    }

    [DataMember]
    public bool IsBold
    {
        get => _isBold;
        set => this.RaiseAndSetIfChanged(ref _isBold, value);
    }

    [DataMember]
    public bool IsReverse
    {
        get => _isReverse;
        set => this.RaiseAndSetIfChanged(ref _isReverse, value);
    }

    [DataMember]
    public double Scale
    {
        get => _scale;
        set => this.RaiseAndSetIfChanged(ref _scale, value);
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
    /// Free text kept separate from the class-level Description attribute.
    /// </summary>
    private string _description = string.Empty;
    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
}
