/*
 * Builds the editor control for one text value in a template: a panel with a right-click menu of
 * four commands, holding a bordered grid with a value box, a name box and a caption row. Every
 * control reads its data through binding paths on the panel's inherited data context. That object
 * must expose Delete, Left, Right, Clear, AutoComplete, Value and Name for the controls to work.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Material.Icons;
using Material.Icons.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates;

#nullable disable
namespace CompiledAvaloniaXaml {
    public partial class bu
    {
        private partial class XamlClosure_9
        {
            /// <summary>
            /// Creates a new, independent control tree on each call without using serviceProvider,
            /// and returns the root Panel typed as object.
            /// </summary>
            public static object Build_1(IServiceProvider serviceProvider)
            {
                var panel = new Panel();
                panel.MinWidth = 200;

                var contextMenu = new ContextMenu();
                panel.ContextMenu = contextMenu;

                var deleteItem = new MenuItem();
                contextMenu.Items.Add(deleteItem);
                deleteItem.Header = "Usuń";
                // The menu items hold no command object of their own; each resolves its command
                // from the data context through its binding path.
                deleteItem.Bind(MenuItem.CommandProperty, new Binding("Delete"));
                deleteItem.Icon = new MaterialIcon { Kind = MaterialIconKind.Delete };

                var leftItem = new MenuItem();
                contextMenu.Items.Add(leftItem);
                leftItem.Header = "Lewo";
                leftItem.Bind(MenuItem.CommandProperty, new Binding("Left"));
                leftItem.Icon = new MaterialIcon { Kind = MaterialIconKind.ArrowLeftBoldOutline };

                var rightItem = new MenuItem();
                contextMenu.Items.Add(rightItem);
                rightItem.Header = "Prawo";
                rightItem.Bind(MenuItem.CommandProperty, new Binding("Right"));
                rightItem.Icon = new MaterialIcon { Kind = MaterialIconKind.ArrowRightBoldOutline };

                var clearItem = new MenuItem();
                contextMenu.Items.Add(clearItem);
                clearItem.Header = "Wyczyść";
                clearItem.Bind(MenuItem.CommandProperty, new Binding("Clear"));
                clearItem.Icon = new MaterialIcon { Kind = MaterialIconKind.DeleteEmptyOutline };

                var border = new EditorBorder();
                panel.Children.Add(border);

                var grid = new Grid();
                border.Content = grid;
                ToolTip.SetTip(grid, "Wartość tekstowa");
                // The first column is a fixed 10-pixel strip for the icon and the second takes the
                // remaining width for the label; the input boxes span both columns so they get the
                // full width.
                grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(10, GridUnitType.Pixel)));
                grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
                // The value box's row takes the leftover height, the name box's row sizes to its
                // content, and the caption row is fixed at 15 pixels.
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(1, GridUnitType.Star)));
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(15, GridUnitType.Pixel)));

                var valueBox = new AutoCompleteBox();
                grid.Children.Add(valueBox);
                valueBox.Classes.Add("InputStyle");
                Grid.SetRow(valueBox, 0);
                Grid.SetColumn(valueBox, 0);
                Grid.SetColumnSpan(valueBox, 2);
                valueBox.Margin = new Thickness(0, 0, 0, 0);
                valueBox.Watermark = "Treść";
                valueBox.Bind(AutoCompleteBox.ItemsSourceProperty, new Binding("AutoComplete"));
                // With Contains filtering, typing "ab" offers every AutoComplete entry that
                // includes "ab" anywhere, not only those that begin with it.
                valueBox.FilterMode = AutoCompleteFilterMode.Contains;
                // The empty-string fallback keeps the box blank rather than unset while the Value
                // path cannot be resolved, such as before a data context arrives.
                valueBox.Bind(AutoCompleteBox.TextProperty, new Binding("Value") { FallbackValue = "" });

                var nameBox = new TextBox();
                grid.Children.Add(nameBox);
                nameBox.Classes.Add("InputStyle");
                Grid.SetRow(nameBox, 1);
                Grid.SetColumn(nameBox, 0);
                Grid.SetColumnSpan(nameBox, 2);
                nameBox.Watermark = "Nazwa";
                nameBox.Bind(TextBox.TextProperty, new Binding("Name") { FallbackValue = "" });

                // The icon and the small label share the bottom row and form a fixed caption under
                // the inputs.
                var icon = new MaterialIcon();
                grid.Children.Add(icon);
                icon.Classes.Add("Ikona");
                Grid.SetRow(icon, 2);
                Grid.SetColumn(icon, 0);
                icon.Margin = new Thickness(0, 0, 0, 0);
                icon.Padding = new Thickness(0, 0, 0, 0);
                icon.Kind = MaterialIconKind.Equal;

                var label = new Label();
                grid.Children.Add(label);
                label.Classes.Add("Etykieta");
                Grid.SetRow(label, 2);
                Grid.SetColumn(label, 1);
                label.Margin = new Thickness(0, 0, 0, 0);
                label.Padding = new Thickness(0, 0, 0, 0);
                label.FontSize = 10d;
                label.Content = "Wartość taga lub treść";

                return panel;
            }
        }
    }
}
