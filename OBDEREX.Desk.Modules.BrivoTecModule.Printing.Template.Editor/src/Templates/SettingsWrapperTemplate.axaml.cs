/*
 * Builds, in code, the visual tree of a content control that frames its content with a settings
 * button and four edit arrows. BuildTemplate makes a border holding a vertical stack: a small
 * button whose flyout lists entries taken from the nearest CellDeskTemplate ancestor, then a
 * three-by-three grid. BuildMenuItem turns each entry into a bound menu item, and CreateArrow
 * places one arrow icon in a grid cell. Template bindings tie the border, arrow size and arrow
 * visibility to the control's own properties.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates;
#pragma warning disable AVP2021

public partial class SettingsWrapperTemplate : ContentControl
{
    internal static Control BuildTemplate(SettingsWrapperTemplate control, INameScope scope)
    {
        var border = new Border();
        // If no BorderColor resource is found, the border gets no brush; a found value that is not
        // an IBrush becomes null through the cast.
        if (control.TryFindResource("BorderColor", out var borderColor))
            border.BorderBrush = borderColor as IBrush;
        border.Bind(Border.BorderThicknessProperty, new TemplateBinding(BorderThicknessProperty));
        border.Bind(MarginProperty, new TemplateBinding(MarginProperty));
        border.Bind(Border.PaddingProperty, new TemplateBinding(PaddingProperty));
        border.Bind(Border.CornerRadiusProperty, new TemplateBinding(CornerRadiusProperty));

        var stackPanel = new StackPanel { Orientation = Orientation.Vertical };
        border.Child = stackPanel;

        // Both brushes use alpha 0x00, so the button is fully transparent and only its image
        // shows.
        var settingsButton = new Button
        {
            Width = 20,
            Height = 20,
            Background = new ImmutableSolidColorBrush(0x00FFFFFF),
            Foreground = new ImmutableSolidColorBrush(0x00FFFFFF),
            HorizontalAlignment = HorizontalAlignment.Right,
            Padding = new Thickness(0, 0, 0, 0),
            Margin = new Thickness(0, 0, 0, 0),
        };
        stackPanel.Children.Add(settingsButton);

        var menuFlyout = new MenuFlyout();
        // Items come from the ItemsSource of the closest CellDeskTemplate up the tree, not from
        // this control; without such an ancestor the binding has no source.
        menuFlyout.Bind(MenuFlyout.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(CellDeskTemplate)
            }
        });
        // The template only applies to items of type MenuItemSource.
        menuFlyout.ItemTemplate = new FuncDataTemplate<MenuItemSource>((item, _) => BuildMenuItem(item));
        settingsButton.Flyout = menuFlyout;

        // The bitmap is opened from the asset each time the template is built.
        settingsButton.Content = new Image
        {
            Width = 20,
            Height = 20,
            Source = new Bitmap(AssetLoader.Open(new Uri("avares://OBDEREX.Desk.Assets/Assets/043-Ustawienia.png"))),
        };

        // Arrows sit in the middle cell of each edge and the content in the centre cell (1,1); the
        // Auto rows and columns size to the arrows.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
            RowDefinitions = new RowDefinitions("Auto,*,Auto"),
        };
        stackPanel.Children.Add(grid);

        grid.Children.Add(CreateArrow(MaterialIconKind.ArrowLeft, 0, 1));
        grid.Children.Add(CreateArrow(MaterialIconKind.ArrowRight, 2, 1));
        grid.Children.Add(CreateArrow(MaterialIconKind.ArrowUp, 1, 0));
        grid.Children.Add(CreateArrow(MaterialIconKind.ArrowDown, 1, 2));

        var contentPresenter = new ContentPresenter();
        Grid.SetColumn(contentPresenter, 1);
        Grid.SetRow(contentPresenter, 1);
        DockPanel.SetDock(contentPresenter, Dock.Top);
        contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
        grid.Children.Add(contentPresenter);

        return border;
    }

    /// <summary>
    /// One menu entry of a MenuItemSource: its header, command and icon.
    /// </summary>
    private static Control BuildMenuItem(MenuItemSource item)
    {
        var menuItem = new MenuItem();
        // Binding paths resolve against the menu item's data context, the MenuItemSource the
        // flyout generated it for.
        menuItem.Bind(HeaderedSelectingItemsControl.HeaderProperty, new Binding(nameof(MenuItemSource.Header)));
        menuItem.Bind(MenuItem.CommandProperty, new Binding(nameof(MenuItemSource.Command)));
        var icon = new MaterialIcon();
        icon.Bind(MaterialIcon.KindProperty, new Binding(nameof(MenuItemSource.Ico)));
        menuItem.Icon = icon;
        return menuItem;
    }

    private static MaterialIcon CreateArrow(MaterialIconKind kind, int column, int row)
    {
        var icon = new MaterialIcon();
        // Arrows are visible only while EditIsActive is true, and their size follows ArrowsWidth
        // and ArrowsHeight.
        icon.Bind(IsVisibleProperty, new TemplateBinding(EditIsActiveProperty));
        icon.Bind(WidthProperty, new TemplateBinding(ArrowsWidthProperty));
        icon.Bind(HeightProperty, new TemplateBinding(ArrowsHeightProperty));
        Grid.SetColumn(icon, column);
        Grid.SetRow(icon, row);
        icon.Kind = kind;
        return icon;
    }
}
