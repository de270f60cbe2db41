/*
 * Editable view model for one content replacement: a name, the value put in its place, and
 * highlighted and required flags. Each setter raises a change notification only when the value
 * differs. [DataContract] together with [DataMember] on all four properties makes them the members
 * a data contract serializer writes and reads.
 */
using System.Runtime.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.Metatags;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.MetaTags;

[DataContract]
public class MetaTagViewModel : ActivatableViewModelBase<MetaTagViewModel>, IContentReplacementViewModel, IContentReplacementObject
{
    /// <summary>
    /// Name and value start as empty strings, not null, on a new instance.
    /// </summary>
    private string _replacementName = string.Empty;

    private string _replacementValue = string.Empty;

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
}
