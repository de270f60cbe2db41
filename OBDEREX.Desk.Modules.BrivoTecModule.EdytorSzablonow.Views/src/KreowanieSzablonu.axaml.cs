/*
 * Code-behind that, on activation, two-way binds the view model's TworzenieSzablonuViewModel and
 * Com into the child Tworzenie control.
 */
using System.Reactive.Disposables;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;

public partial class KreowanieSzablonu : ReactiveUserControl<KreowanieSzablonuViewModel>
{
    public KreowanieSzablonu()
    {
        InitializeComponent();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.Bind(ViewModel,
                vm => vm.TworzenieSzablonuViewModel,
                v => v.Tworzenie.ViewModel);

        // The target path runs through Tworzenie.ViewModel, which the first bind assigns, so this
        // bind follows whichever view model is currently set there.
        this.Bind(ViewModel,
                vm => vm.Com,
                v => v.Tworzenie.ViewModel.Com);
    }
}
