/*
 * Code-behind for the separator property editor, bound to an InputSeparatorPropertyViewModel, that
 * gives itself keyboard focus every time the view is activated.
 */
using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;

public partial class InputSeparatorProperty : ReactiveUserControl<InputSeparatorPropertyViewModel>
{
    public InputSeparatorProperty()
    {
        InitializeComponent();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // Called on activation rather than in the constructor, since focus can only land on a
        // control attached to the visual tree.
        Focus();
    }
}
