using System;
using Avalonia;
using Avalonia.Controls;
using Material.Icons;
using Material.Icons.Avalonia;

namespace OBDEREX.Desk.Common.Controls;

/// <summary>
/// A button showing a Material icon (Kind). The program's own control that the Kreator views name
/// (assembly OBDEREX.Desk.Common.Controls is not in the repository); written from those views.
/// </summary>
public class IcoButton : Button
{
    public static readonly StyledProperty<MaterialIconKind> KindProperty =
        AvaloniaProperty.Register<IcoButton, MaterialIconKind>(nameof(Kind));

    public MaterialIconKind Kind
    {
        get => GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    protected override Type StyleKeyOverride => typeof(Button);

    public IcoButton()
    {
        Content = new MaterialIcon { [!MaterialIcon.KindProperty] = this[!KindProperty] };
    }
}
