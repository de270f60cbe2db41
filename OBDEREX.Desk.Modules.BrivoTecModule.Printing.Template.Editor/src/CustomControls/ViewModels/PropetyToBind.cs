/*
 * Describes one bindable property: a kind, whose changes are announced to bindings, and a list of
 * string values that starts empty.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

using DynamicData.Binding;
using ReactiveUI;

public class PropetyToBind : ReactiveObject
{
    public ObservableCollectionExtended<string> Values { get; set; } = new();

    private PropetyToBindType _Type;

    public PropetyToBindType Type
    {
        get => this._Type;

        set { this.RaiseAndSetIfChanged(ref this._Type, value); }
    }
}
