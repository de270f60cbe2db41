/*
 * Avalonia view for a QrCodeViewModel print component: the constructor loads its XAML markup, then
 * calls the base class's activation setup.
 */
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.Views.PrintComponents.Base;
using ReactiveUI;

namespace EdytorSzablonow.Views.PrintComponents;

public partial class QRCode : PrintComponentBase<QrCodeViewModel>
{
    public QRCode()
    {
        InitializeComponent();
        InitializeActivation();
    }

    /// <summary>
    /// Adds nothing to disposables, so deactivation releases nothing owned by this view.
    /// </summary>
    protected override void HandleActivation(CompositeDisposable disposables)
    {
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
