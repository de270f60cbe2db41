using ReactiveUI;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;

/// <summary>
/// View of InputPropertyViewModel (a parameter with dynamic values); found by the view locator
/// through IViewFor&lt;InputPropertyViewModel&gt;.
/// </summary>
public partial class InputProperty : ReactiveUserControl<InputPropertyViewModel>
{
    public InputProperty()
    {
        InitializeComponent();
        // Activating the view activates the view model, which builds its AddValue command after
        // the bindings read it; announcing it again gives the button its command.
        this.WhenActivated(_ => ViewModel?.RaisePropertyChanged(nameof(InputPropertyViewModel.AddValue)));
    }
}
