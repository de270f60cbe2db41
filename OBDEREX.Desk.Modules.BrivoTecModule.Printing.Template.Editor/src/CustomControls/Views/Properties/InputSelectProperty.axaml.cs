using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;

public partial class InputSelectProperty : ReactiveUserControl<InputSelectPropertyViewModel>
{
    public InputSelectProperty()
    {
        InitializeComponent();
        // Activation runs each time the view is attached; anything added to the passed
        // CompositeDisposable is disposed when it detaches.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // The view model creates these commands on its own activation, after the template's
        // bindings read them; announcing them again gives the buttons their commands.
        ViewModel?.RaisePropertyChanged(nameof(InputSelectPropertyViewModel.AddValue));
        ViewModel?.RaisePropertyChanged(nameof(InputSelectPropertyViewModel.DeleteSelectedValue));
    }
}
