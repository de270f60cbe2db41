/*
 * Describes a bindable type with a short id, a name, an Opis text and a list of PropetyToBind
 * entries; each scalar property raises change notifications.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

using DynamicData.Binding;
using ReactiveUI;
using System;

public class TypeToBind : ReactiveObject
{
    /// <summary>
    /// Starts as the first five characters of a newly generated GUID's text, so each instance
    /// begins with a random five-hex-digit id.
    /// </summary>
    private string _id = Guid.NewGuid().ToString().Substring(0, 5);

    public string Id
    {
        get => _id;

        set { this.RaiseAndSetIfChanged(ref this._id, value); }
    }

    private string _name;

    public string Name
    {
        get => this._name;

        set { this.RaiseAndSetIfChanged(ref this._name, value); }
    }

    public ObservableCollectionExtended<PropetyToBind> Properties { get; set; } = new ObservableCollectionExtended<PropetyToBind>();

    private string _opis;

    public string Opis
    {
        get => this._opis;

        set { this.RaiseAndSetIfChanged(ref this._opis, value); }
    }
}
