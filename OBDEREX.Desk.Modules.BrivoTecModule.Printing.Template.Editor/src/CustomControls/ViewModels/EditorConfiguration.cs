/*
 * Holds one editor setting, whether line numbers are shown; it starts on and notifies bound views
 * when it changes.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

using ReactiveUI;

public class EditorConfiguration : ReactiveObject
{
    private bool _ShowLineNumbers = true;

    public bool ShowLineNumbers
    {
        get => this._ShowLineNumbers;

        set { this.RaiseAndSetIfChanged(ref this._ShowLineNumbers, value); }
    }
}
