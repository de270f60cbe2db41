/*
 * Holds the editable state of one QR code element in a print template editor as a ReactiveUI view
 * model. Each data member keeps its value in a backing field and, through RaiseAndSetIfChanged,
 * notifies bound views only when the value differs. The constructor gives each instance a new GUID
 * and seeds the type label and name, while the copy and remove commands are assigned from outside.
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
/// QR code element. The Description attribute text fills the type label and the default name.
/// </summary>
[Description("Kod QR")]
[DataContract]
public class QRCodeElementViewModel : ActivatableViewModelBase<QRCodeElementViewModel>, IQRCodeTemplateObject, IContentViewModel
{
    private string _description = string.Empty;
    /// <summary>
    /// Model starts null and Scale starts at 0 until set, unlike the barcode, whose scale defaults
    /// to 2.
    /// </summary>
    private string _model;
    private double _scale;
    private string _content = string.Empty;
    /// <summary>
    /// Both coordinates start at the shared IPrintTemplateObject default rather than 0, matching
    /// other template objects that use that constant.
    /// </summary>
    private int _startPositionX = IPrintTemplateObject.DefaultValue;
    private int _startPositionY = IPrintTemplateObject.DefaultValue;
    private string _fragmentName = string.Empty;

    /// <inheritdoc />
    public QRCodeElementViewModel()
    {
        // A new GUID on each construction gives every instance its own Id, even when all other
        // properties match.
        Id = Guid.NewGuid().ToString();
        // Reflection supplies the label, and First() throws if the attribute is removed.
        FragmentType = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
        // FragmentName starts out equal to FragmentType, but unlike FragmentType it is a data
        // member and raises change notifications, so a rename is included when the element is
        // serialized.
        FragmentName = GetType().GetCustomAttributes<DescriptionAttribute>().First().Description;
    }


    /// <inheritdoc />
    public string Id { get; protected set; }

    /// <inheritdoc />
    public string FragmentType { get; set; }

    [DataMember]
    public string Description
    {
        get => _description;
        // Assigning the current value again raises no change notification.
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }

    [DataMember]
    public string Model
    {
        get => _model;
        set => this.RaiseAndSetIfChanged(ref _model, value);
    }

    [DataMember]
    public double Scale
    {
        get => _scale;
        // Default equality is used here, so setting 2.0 twice notifies once, but any tiny
        // difference notifies again.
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

    /// <inheritdoc />
    [IgnoreDataMember]
    public ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }

    /// <inheritdoc />
    public ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }

    /// <inheritdoc />
    [DataMember]
    public string FragmentName
    {
        get => _fragmentName;
        set => this.RaiseAndSetIfChanged(ref _fragmentName, value);
    }
}
