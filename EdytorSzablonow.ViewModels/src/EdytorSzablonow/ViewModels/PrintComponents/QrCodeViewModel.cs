/*
 * Print component view model for a QR code whose activation only runs the base CompositeActivate
 * with the given disposables.
 */
using System.Reactive.Disposables;
using EdytorSzablonow.ViewModels.PrintComponents.Base;

namespace EdytorSzablonow.ViewModels.PrintComponents;

public class QrCodeViewModel : PrintComponentViewModelBase<QrCodeViewModel>
{
    protected override void HandleActivationCommon(CompositeDisposable disposables) => CompositeActivate(disposables);
}
