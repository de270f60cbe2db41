/*
 * Print component view model for a rectangle whose activation only runs the base CompositeActivate
 * with the given disposables.
 */
using System.Reactive.Disposables;
using EdytorSzablonow.ViewModels.PrintComponents.Base;

namespace EdytorSzablonow.ViewModels.PrintComponents;

public class RectangleViewModel : PrintComponentViewModelBase<RectangleViewModel>
{
    protected override void HandleActivationCommon(CompositeDisposable disposables) => CompositeActivate(disposables);
}
