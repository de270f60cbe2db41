/*
 * Code-behind for the text property editor: it loads its markup and registers an activation
 * handler typed to InputTextPropertyViewModel.
 */
using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;

public partial class InputTextProperty : ReactiveUserControl<InputTextPropertyViewModel>
{
    public InputTextProperty()
    {
        InitializeComponent();
        this.WhenActivated(HandleActivation);
    }

    /// <summary>
    /// Activation does nothing extra here; any subscription added later should be added to
    /// disposables so it ends on deactivation.
    /// </summary>
    private void HandleActivation(CompositeDisposable disposables)
    {
    }
}
