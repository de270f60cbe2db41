using Avalonia.Markup.Xaml;
using OBDEREX.Desk.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Views;

/// <summary>
/// The settings screen: the settings by group; a group's button switches it to editing and, the
/// second time, saves.
/// </summary>
public partial class UstawieniaWindowView : ReactiveUserControl<UstawieniaWindowViewModel>
{
    public UstawieniaWindowView()
    {
        AvaloniaXamlLoader.Load(this);
        this.WhenActivated(_ => { });
    }
}
