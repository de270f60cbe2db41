using System.Linq;
using System.Reactive;
using Avalonia;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Views.Windows;

/// <summary>
/// The notification popup: a message shows it in the bottom-right corner of the screen, and it
/// hides itself again when its view model closes it.
/// </summary>
public partial class PowiadomieniaWindow : ReactiveWindow<PowiadomieniaWindowViewModel>
{
    public PowiadomieniaWindow()
    {
        AvaloniaXamlLoader.Load(this);
        // Joined to its view model as soon as it is set: the window is shown first by a message.
        this.WhenAnyValue(x => x.ViewModel).WhereNotNull().Subscribe(vm =>
        {
            vm.HideWindow.RegisterHandler(ctx =>
            {
                Hide();
                ctx.SetOutput(Unit.Default);
            });
            vm.UnhideWindow.RegisterHandler(ctx =>
            {
                var area = (Screens.Primary ?? Screens.All.FirstOrDefault())?.WorkingArea;
                if (area is { } a)
                {
                    Position = new PixelPoint(a.Right - (int)Width - 10, a.Bottom - (int)Height - 10);
                }

                Show();
                ctx.SetOutput(Unit.Default);
            });
        });
    }
}
