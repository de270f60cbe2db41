using System.Reactive;
using Avalonia;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Views.Windows;

/// <summary>
/// The notification popup: shown once at start and kept open, transparent while it has nothing to
/// say; a message makes it visible in the bottom-right corner of the screen.
/// </summary>
public partial class PowiadomieniaWindow : ReactiveWindow<PowiadomieniaWindowViewModel>
{
    public PowiadomieniaWindow()
    {
        AvaloniaXamlLoader.Load(this);
        this.WhenActivated(d =>
        {
            d(ViewModel!.HideWindow.RegisterHandler(ctx => ctx.SetOutput(Unit.Default)));
            d(ViewModel!.UnhideWindow.RegisterHandler(ctx =>
            {
                var area = Screens.Primary?.WorkingArea;
                if (area is { } a)
                {
                    Position = new PixelPoint(a.Right - (int)Width - 10, a.Bottom - (int)Height - 10);
                }

                ctx.SetOutput(Unit.Default);
            }));
        });
    }
}
