/*
 * Avalonia view for a grid editor. The constructor makes sure a view model exists before loading
 * the XAML. Each time the view is activated, the row collection is bound to a panel and the four
 * row and column add and remove commands are bound to named controls.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using ReactiveUI.Avalonia;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views;

public partial class ControlGrid : ReactiveUserControl<ControlGridViewModel>
{
    public ControlGrid()
    {
        if (ViewModel == null)
        {
            ViewModel = new ControlGridViewModel();
        }
        InitializeComponent();
        // Bindings are made in the activation handler rather than here, so they are set up on each
        // activation.
        this.WhenActivated(HandleActivation);

    }


    private void HandleActivation(CompositeDisposable disposables)
    {
        // One-way binding, so the panel shows RowStack but changes in the view never flow back to
        // it.
        this.OneWayBind(ViewModel, vm => vm.RowStack, v => v.RowStackPanel.ItemsSource);
        this.BindCommand(ViewModel, vm => vm.AddRow, v => v.AddRow);
        this.BindCommand(ViewModel, vm=> vm.AddColumn, v => v.AddColumn);
        this.BindCommand(ViewModel, vm=> vm.RemoveRow, v => v.RemoveRow);
        this.BindCommand(ViewModel, vm=> vm.RemoveColumn, v => v.RemoveColumn);


    }
}
