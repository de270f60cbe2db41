/*
 * Holds one replacement placeholder as a bindable model: its display name, its token value, and
 * flags for highlighting and for whether it is required. Every setter raises a change notification
 * through ReactiveUI, and the four properties are marked for data contract serialization. The
 * name/value constructor builds the @-wrapped token, while the copy constructor takes it over as
 * it is.
 */
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions;
using ReactiveUI;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using JsonPropertyNameAttribute = System.Text.Json.Serialization.JsonPropertyNameAttribute;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.ContentReplacement;

[DataContract]
public class ContentReplacementViewModel : ActivatableViewModelBase<ContentReplacementViewModel>, IContentReplacementViewModel, IContentReplacementObject
{
    private string _replacementValue = string.Empty;
    private string _replacementName;
    private bool _isHighlighted;
    private bool _required;

    [DataMember]
    public string ReplacementName
    {
        get => _replacementName;
        set => this.RaiseAndSetIfChanged(ref _replacementName, value);
    }

    [DataMember]
    public string ReplacementValue
    {
        get => _replacementValue;
        set => this.RaiseAndSetIfChanged(ref _replacementValue, value);
    }

    [DataMember]
    public bool IsHighlighted 
    { 
        get => _isHighlighted;
        set => this.RaiseAndSetIfChanged(ref _isHighlighted, value);
    }

    [DataMember]
    public bool Required
    {
        get => _required;
        set => this.RaiseAndSetIfChanged(ref _required, value);
    }

    public ContentReplacementViewModel()
    {

    }

    /// <summary>
    /// ReplacementValue is copied without wrapping it again. Required is not copied: it comes from
    /// the parameter and is false by default.
    /// </summary>
    public ContentReplacementViewModel(ContentReplacementViewModel viewModel, bool required = false) : this()
    {
        ReplacementValue = viewModel.ReplacementValue;
        ReplacementName = viewModel.ReplacementName;
        IsHighlighted = viewModel.IsHighlighted;
        Required = required;
    }

    public ContentReplacementViewModel(string replacementName, string replacementValue, bool required = false) : this()
    {
        ReplacementName = replacementName;
        // The raw value is wrapped in @ marks, so "Date" becomes "@Date@"; a value that is already
        // wrapped would get a second pair.
        ReplacementValue = $"@{replacementValue}@";
        IsHighlighted = false;
        Required = required;
    }
}
