/*
 * Builds an editor card for a numeric range entry as a control tree and returns it as an object. A
 * context menu offers delete, align-left, align-right and clear commands. Inside a minimum-size
 * border, a five-row grid holds an icon and a value picker, start and end number fields, a name
 * box and a clear button. Nearly every value comes from bindings to the data context, so that
 * object must expose the paths used below. Each control is opened with BeginInit and closed with
 * EndInit after its children, inner controls before outer ones.
 */
#pragma warning disable 436
#pragma warning disable 1591

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Material.Icons;
using Material.Icons.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates;

namespace CompiledAvaloniaXaml
{
    public partial class bu
    {
        private partial class XamlClosure_6
        {
            /// <summary>
            /// Each call creates a new, independent tree; nothing is cached or shared between calls
            /// except the service provider handed on to the item template.
            /// </summary>
            public static object Build_1(IServiceProvider serviceProvider)
            {
                // The name scope is null when the provider is null or offers no INameScope; the
                // later Register calls use ?. so the controls still get their Name but are then
                // not findable through a scope.
                INameScope nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

                var root = new Panel();
                root.BeginInit();

                var contextMenu = new ContextMenu();
                contextMenu.BeginInit();
                // The menu hangs on the root Panel, so it opens from anywhere on the card;
                // Template priority means a value set at LocalValue priority replaces it.
                root.SetValue(Control.ContextMenuProperty, contextMenu, BindingPriority.Template);

                // Each call appends one item, so the menu order equals the call order; the header
                // is fixed text, while the command is resolved by binding path against the data
                // context the item sees.
                void AddMenuItem(string header, string command, MaterialIconKind kind)
                {
                    var menuItem = new MenuItem();
                    menuItem.BeginInit();
                    contextMenu.Items.Add(menuItem);
                    menuItem.SetValue(HeaderedSelectingItemsControl.HeaderProperty, header, BindingPriority.Template);
                    menuItem.Bind(MenuItem.CommandProperty, new Binding(command));
                    var icon = new MaterialIcon();
                    icon.BeginInit();
                    menuItem.SetValue(MenuItem.IconProperty, icon, BindingPriority.Template);
                    icon.SetValue(MaterialIcon.KindProperty, kind, BindingPriority.Template);
                    icon.EndInit();
                    menuItem.EndInit();
                }

                // Four items in this order: the Delete, Left, Right and Clear command paths.
                AddMenuItem("Usuń", "Delete", MaterialIconKind.Garbage);
                AddMenuItem("Lewo", "Left", MaterialIconKind.FormatAlignLeft);
                AddMenuItem("Prawo", "Right", MaterialIconKind.FormatAlignRight);
                AddMenuItem("Wyczyść", "Clear", MaterialIconKind.Eraser);
                contextMenu.EndInit();

                // MinWidth 200 keeps the card from collapsing when the grid's content is narrow.
                var editorBorder = new EditorBorder();
                editorBorder.BeginInit();
                root.Children.Add(editorBorder);
                editorBorder.SetValue(Layoutable.MinWidthProperty, 200.0, BindingPriority.Template);

                // The grid is the border's only content; MinHeight 170 reserves room for all five
                // rows.
                var grid = new Grid();
                grid.BeginInit();
                editorBorder.Content = grid;
                grid.SetValue(Layoutable.MinHeightProperty, 170.0, BindingPriority.Template);

                // Column 0 sizes to its content, the icon, and column 1 takes the rest; controls
                // spanning both columns fill the whole width.
                var autoColumn = new ColumnDefinition();
                autoColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                grid.ColumnDefinitions.Add(autoColumn);
                var starColumn = new ColumnDefinition();
                starColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
                grid.ColumnDefinitions.Add(starColumn);

                // Five rows with the default star height share leftover space equally; rows 0 to 4
                // hold the icon and picker, start, end, name and button.
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());

                // Only row 0, column 0: 30 pixels plus a 5-pixel margin on each side makes the
                // auto column 40 pixels wide.
                var fieldIcon = new MaterialIcon();
                fieldIcon.BeginInit();
                grid.Children.Add(fieldIcon);
                fieldIcon.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                fieldIcon.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                fieldIcon.SetValue(Layoutable.HeightProperty, 30.0, BindingPriority.Template);
                fieldIcon.SetValue(Layoutable.WidthProperty, 30.0, BindingPriority.Template);
                fieldIcon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.AlphabeticalVariant, BindingPriority.Template);
                fieldIcon.SetValue(Layoutable.MarginProperty, new Thickness(5, 5, 5, 5), BindingPriority.Template);
                fieldIcon.EndInit();

                var valueBox = new ComboBox();
                valueBox.BeginInit();
                grid.Children.Add(valueBox);
                valueBox.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                valueBox.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // The picker lists the items from SourceOfValues, and its selected item is bound
                // to Value.
                valueBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("SourceOfValues"));
                valueBox.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                valueBox.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                valueBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("Value"));
                // The Name and the registered key are the same string, so a lookup by "Value" in
                // the scope returns this picker; Start and End follow the same pattern.
                valueBox.Name = "Value";
                nameScope?.Register("Value", valueBox);
                valueBox.SetValue(Layoutable.HeightProperty, 30.0, BindingPriority.Template);
                // Each item is drawn by a fresh Build_2 tree built from the same service provider;
                // the item and scope arguments are not passed on.
                valueBox.SetValue(ItemsControl.ItemTemplateProperty,
                    new FuncDataTemplate<object>((item, scope) => (Control)Build_2(serviceProvider)),
                    BindingPriority.Template);
                valueBox.EndInit();

                // Row 1 across both columns; format "0" shows no decimal places, so a value of
                // 12.7 displays as 13.
                var start = new NumericUpDown();
                start.BeginInit();
                grid.Children.Add(start);
                start.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                start.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                start.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                start.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                start.SetValue(NumericUpDown.FormatStringProperty, "0", BindingPriority.Template);
                start.Name = "Start";
                nameScope?.Register("Start", start);
                start.SetValue(Layoutable.MinWidthProperty, 100.0, BindingPriority.Template);
                // TwoWay writes user edits back to Start, and changes to Start update the field.
                start.Bind(NumericUpDown.ValueProperty, new Binding("Start") { Mode = BindingMode.TwoWay });
                // The watermark is shown only while the field has no value.
                start.SetValue(NumericUpDown.WatermarkProperty, "Wartość Początkowa", BindingPriority.Template);
                start.SetValue(Layoutable.MarginProperty, new Thickness(5, 5, 5, 5), BindingPriority.Template);
                start.SetValue(Layoutable.HeightProperty, 25.0, BindingPriority.Template);
                start.EndInit();

                var end = new NumericUpDown();
                end.BeginInit();
                grid.Children.Add(end);
                // Row 2 across both columns, bound TwoWay to End.
                end.Bind(NumericUpDown.ValueProperty, new Binding("End") { Mode = BindingMode.TwoWay });
                end.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
                end.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                end.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                end.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                end.Name = "End";
                nameScope?.Register("End", end);
                end.SetValue(Layoutable.MinWidthProperty, 100.0, BindingPriority.Template);
                end.SetValue(NumericUpDown.WatermarkProperty, "Wartość Końcowa", BindingPriority.Template);
                end.SetValue(Layoutable.MarginProperty, new Thickness(5, 5, 5, 5), BindingPriority.Template);
                end.SetValue(Layoutable.HeightProperty, 25.0, BindingPriority.Template);
                end.EndInit();

                var nameBox = new TextBox();
                nameBox.BeginInit();
                grid.Children.Add(nameBox);
                nameBox.SetValue(ToolTip.TipProperty, "Nazwa", BindingPriority.Template);
                nameBox.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                nameBox.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                nameBox.SetValue(Grid.RowProperty, 3, BindingPriority.Template);
                // The name box has no Name and is not registered; if the Name path cannot be
                // resolved the box shows the fallback text instead.
                nameBox.Bind(TextBox.TextProperty, new Binding("Name") { FallbackValue = "Brak nazwy" });
                nameBox.EndInit();

                var clearButton = new Button();
                clearButton.BeginInit();
                grid.Children.Add(clearButton);
                clearButton.SetValue(Grid.RowProperty, 4, BindingPriority.Template);
                clearButton.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                clearButton.SetValue(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                clearButton.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                clearButton.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                // The StandardEzd class lets styles that select that class restyle this button.
                clearButton.Classes.Add("StandardEzd");
                // Bound to ClearStartAndStop, a separate command path from the menu's Clear.
                clearButton.Bind(Button.CommandProperty, new Binding("ClearStartAndStop"));
                clearButton.Content = "WYCZYŚĆ";
                clearButton.EndInit();

                // Closing grid, border and root in that order finishes initialisation inner to
                // outer before the tree is handed back.
                grid.EndInit();
                editorBorder.EndInit();
                root.EndInit();
                return root;
            }
        }
    }
}
#pragma warning restore 436
#pragma warning restore 1591
