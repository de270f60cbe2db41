/*
 * Avalonia view for InputAggregateViewModel that loads its markup and, each time it is activated,
 * shows the view model's SourceOfTypes as the items of the view's SourceOfTypes list control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using Avalonia.Styling;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views;

public partial class InputAggregate : ReactiveUserControl<InputAggregateViewModel>
{
    public InputAggregate()
    {
        // The designer supplies no view model, so one is created here to give the previewer data
        // to bind to.
        if (Design.IsDesignMode)
            ViewModel = new InputAggregateViewModel();

        InitializeComponent();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // One-way, so changes in the view model reach the control but the control never writes
        // back.
        this.OneWayBind(ViewModel, vm => vm.SourceOfTypes, v => v.SourceOfTypes.ItemsSource);
    }
}
