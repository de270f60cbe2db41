/*
 * Loads the screen's markup and registers for activation, which lets the view model's activation
 * logic run.
 */
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.Modules.MessageModule.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Modules.MessageModule.Views;

public partial class MessagesView : ReactiveUserControl<MessagesViewModel>
{
    public MessagesView()
    {
        AvaloniaXamlLoader.Load(this);
        this.WhenActivated(_ => { });
    }
}
