/*
 * Code-behind for a user control with no logic beyond loading its markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace EdytorSzablonow.Views;

public partial class CommonComponent : UserControl
{
    public CommonComponent()
    {
        // Builds the control's content from its XAML; without this call it shows nothing.
        InitializeComponent();
    }
}
