/*
 * Binds the editor's controls to its view model each time the view is activated, and releases
 * those bindings through the supplied disposables when it deactivates.
 */
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Material.Icons.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;

public partial class EditorView : ReactiveRoutableUserControlIMenuBase<EditorViewModel>
{
    public EditorView()
    {
        InitializeComponent();

        // The bindings are made here rather than in the constructor, so they are rebuilt on every
        // activation.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.LanguagesTab, v => v.LanguagesTab.ItemsSource).DisposeWith(disposables);
        this.BindCommand(ViewModel, vm => vm.AddTabCommand, v => v.AddTab).DisposeWith(disposables);
        this.BindCommand(ViewModel, vm => vm.SaveAll, v => v.SaveData).DisposeWith(disposables);
        // This binding is two-way: typing updates the view model's TabName, and changes to it
        // update the text box.
        this.Bind(ViewModel, vm => vm.TabName, v => v.TabName.Text).DisposeWith(disposables);
    }
}
