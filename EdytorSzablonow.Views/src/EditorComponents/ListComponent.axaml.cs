/*
 * Avalonia control that makes its own ListComponentViewModel when none is set and, on each
 * activation, binds the view model's values, selection and name to its controls, disposing those
 * bindings on deactivation.
 */
using System.Reactive.Disposables;
using ReactiveUI.Avalonia;
using EdytorSzablonow.ViewModels.Components;
using ReactiveUI;

namespace EdytorSzablonow.Views.EditorComponents;

public partial class ListComponent : ReactiveUserControl<ListComponentViewModel>
{
    public ListComponent()
    {
        InitializeComponent();

        // Only a null view model is replaced, so one already assigned is kept.
        if(ViewModel == null)
            ViewModel = new ListComponentViewModel();
        
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // Wartosci only feeds the list; the control never writes it back.
        this.OneWayBind(ViewModel, vm=> vm.Wartosci,v=>v.Value.ItemsSource)
            .DisposeWith(disposables);
        
        this.Bind(ViewModel, vm => vm.Wartosc,v=>v.Value.SelectedItem)
            .DisposeWith(disposables);
        
        this.Bind(ViewModel, vm => vm.Nazwa,v=>v.Nazwa.Text)
            .DisposeWith(disposables);
        
        // Wartosc is bound two-way to both SelectedItem and TextValue.Text, so a change in either
        // control reaches the other through the view model.
        this.Bind(ViewModel, vm => vm.Wartosc,v=>v.TextValue.Text)
            .DisposeWith(disposables);
    }
}
