/*
 * Print component view model for a line whose activation only runs the base CompositeActivate with
 * the given disposables.
 */
using System.Reactive.Disposables;
using EdytorSzablonow.ViewModels.PrintComponents.Base;

namespace EdytorSzablonow.ViewModels.PrintComponents;

public class LineViewModel : PrintComponentViewModelBase<LineViewModel>
{
    protected override void HandleActivationCommon(CompositeDisposable disposables) => CompositeActivate(disposables);
}
