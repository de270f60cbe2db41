using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.Views.PrintComponents.Base;
using ReactiveUI;

namespace EdytorSzablonow.Views.PrintComponents;

public partial class Rectangle : PrintComponentBase<RectangleViewModel>
{
    public Rectangle()
    {
        InitializeComponent();
        InitializeActivation();
    }

    /// <summary>
    /// No per-view subscriptions: disposables stays empty, so deactivation disposes nothing from this view.
    /// </summary>
    protected override void HandleActivation(CompositeDisposable disposables)
    {
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
