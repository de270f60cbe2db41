using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.Views.PrintComponents.Base;
using ReactiveUI;

namespace EdytorSzablonow.Views.PrintComponents;

public partial class Line : PrintComponentBase<LineViewModel>
{
    public Line()
    {
        InitializeComponent();
        InitializeActivation();
    }

    /// <summary>
    /// Nothing is added to disposables, so deactivating this view releases nothing of its own.
    /// </summary>
    protected override void HandleActivation(CompositeDisposable disposables)
    {
    }
    
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
