/*
 * Avalonia view for a barcode print component that, when activated, binds its Ustawienia control
 * to the view model's Ustawienia command.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.Views.PrintComponents.Base;
using ReactiveUI;
using System.Reactive.Disposables;
using ReactiveUI.Avalonia;

namespace EdytorSzablonow.Views.PrintComponents;

public partial class BarCode : PrintComponentBase<BarCodeViewModel>
{
    public BarCode()
    {
        InitializeComponent();

        // In the designer no host supplies a view model, so a fresh BarCodeViewModel is created
        // for the preview.
        if (Design.IsDesignMode)
        {
            ViewModel = new BarCodeViewModel();
        }

        InitializeActivation();
    }
    
    protected override void HandleActivation(CompositeDisposable disposables)
    {
        // The binding is added to the activation's disposables, so it ends when that set is
        // disposed.
        this.BindCommand(ViewModel, vm => vm.Ustawienia, v => v.Ustawienia)
            .DisposeWith(disposables);

        StandardBindingAndValidation(disposables);
    }

    private void StandardBindingAndValidation(CompositeDisposable disposables)
    {
    }
}
