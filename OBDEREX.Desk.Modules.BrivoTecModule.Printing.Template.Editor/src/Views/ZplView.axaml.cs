/*
 * Window that shows a ZplViewModel, taking the view model from the Splat service locator or
 * creating a new one when none is registered.
 */
using ReactiveUI.Avalonia;

using Splat;

using System.Diagnostics.CodeAnalysis;

using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views
{
    [ExcludeFromCodeCoverage(Justification = "Avalonia View hard to test")]
    public partial class ZplView : ReactiveWindow<ZplViewModel>
    {
        public ZplView()
        {
            // Builds the controls from the XAML markup before the view model is assigned.
            InitializeComponent();
            // GetService returns null when no ZplViewModel is registered, so the fallback
            // constructor keeps ViewModel non-null.
            ViewModel = Locator.Current.GetService<ZplViewModel>() ?? new ZplViewModel();
        }
    }
}
