/*
 * Code-behind for the text field print component: it loads its XAML layout and joins the base
 * class's activation without registering any subscriptions of its own.
 */
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.Views.PrintComponents.Base;
using ReactiveUI;

namespace EdytorSzablonow.Views.PrintComponents;

public partial class TextField : PrintComponentBase<TextFieldViewModel>
{
    public TextField()
    {
        // Loads TextField.axaml first, then joins the shared activation; HandleActivation below
        // adds nothing.
        InitializeComponent();
        InitializeActivation();
    }
    
    protected override void HandleActivation(CompositeDisposable disposables)
    {
    }

    /// <summary>
    /// Fills this control from its paired XAML markup through Avalonia's runtime loader.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
