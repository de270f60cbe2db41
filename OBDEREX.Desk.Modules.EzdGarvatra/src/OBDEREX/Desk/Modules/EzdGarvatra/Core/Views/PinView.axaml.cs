/*
 * Avalonia user control typed to PinViewModel; its constructor only loads the control's XAML.
 */
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.ViewModels;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.Views;

public partial class PinView : ReactiveUserControl<PinViewModel>
{
    public PinView()
    {
        InitializeComponent();
    }
}
