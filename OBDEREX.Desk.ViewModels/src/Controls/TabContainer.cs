/*
 * Pairs a tab header string with a UserControl as its content; both setters raise change
 * notifications, so bound tab views update when either value is replaced.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using ReactiveUI;

namespace OBDEREX.Desk.ViewModels.Controls;

public class TabContainer : ReactiveObject
{
    private string _header;
    private UserControl _content;

    public string Header
    {
        get => _header;
        set => this.RaiseAndSetIfChanged(ref _header, value);
    }
    public UserControl Content
    {
        get => _content;
        set => this.RaiseAndSetIfChanged(ref _content, value);
    }
}
