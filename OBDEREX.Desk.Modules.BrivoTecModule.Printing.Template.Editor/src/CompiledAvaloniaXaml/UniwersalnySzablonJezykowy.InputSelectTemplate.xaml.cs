/*
 * Builds the control tree for one editor element that picks a value from a list. A panel holds an
 * EditorBorder around a five-row grid containing a combo box, a text box for a new value, a
 * display-name text box, and add and delete buttons, with a context menu on the panel. Every
 * binding gives only a property path, so each control reads and writes whatever data context it
 * inherits at run time. Adding goes through the bound AddValue command with the typed text as its
 * parameter, and CreateContextMenuItem builds each menu entry the same way.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Material.Icons;
using Material.Icons.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates;

namespace CompiledAvaloniaXaml
{
    public partial class bu
    {
        private partial class XamlClosure_7
        {
            /// <summary>
            /// Each call returns a new, separate tree; the serviceProvider argument is not read
            /// anywhere in this method.
            /// </summary>
            public static object Build_1(IServiceProvider serviceProvider)
            {
                var root = new Panel();
                // The name scope is attached to the root so the combo box registered below as
                // "Value" can be looked up by that name within this tree.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);

                var contextMenu = new ContextMenu();
                // Template priority means a value set with higher priority, such as a local value,
                // replaces this menu.
                root.SetValue(Control.ContextMenuProperty, contextMenu, BindingPriority.Template);
                // Entries appear in the order added, and each binds its command to a path on the
                // data context; if a path does not resolve, that entry simply has no command.
                contextMenu.Items.Add(CreateContextMenuItem("Usuń", "Delete", MaterialIconKind.Delete));
                contextMenu.Items.Add(CreateContextMenuItem("Lewo", "Left", MaterialIconKind.ArrowLeft));
                contextMenu.Items.Add(CreateContextMenuItem("Prawo", "Right", MaterialIconKind.ArrowRight));
                contextMenu.Items.Add(CreateContextMenuItem("Wyczyść", "Clear", MaterialIconKind.DeleteEmptyOutline));

                var editorBorder = new EditorBorder();
                root.Children.Add(editorBorder);

                var grid = new Grid();
                editorBorder.Content = grid;
                grid.SetValue(ToolTip.TipProperty, "Wartość z listy", BindingPriority.Template);
                // The five rows below are filled in order from row 0 to row 4, one control per
                // row, and this minimum height keeps space for all of them.
                grid.SetValue(Layoutable.MinHeightProperty, 170d, BindingPriority.Template);
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());

                var valueComboBox = new ComboBox();
                grid.Children.Add(valueComboBox);
                valueComboBox.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                valueComboBox.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                // Two separate paths are used: SourceOfValues supplies the choices and Value holds
                // the chosen one; SelectedItem binds two-way by default, so picking an item writes
                // it back to Value.
                valueComboBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("SourceOfValues"));
                valueComboBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("Value"));
                valueComboBox.Name = "Value";
                nameScope.Register("Value", valueComboBox);
                valueComboBox.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);

                var valueToAddTextBox = new TextBox();
                grid.Children.Add(valueToAddTextBox);
                valueToAddTextBox.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                valueToAddTextBox.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                valueToAddTextBox.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                // TextBox text binds two-way by default, so typing updates ValueToAdd, the same
                // value the add button sends as its command parameter.
                valueToAddTextBox.Bind(TextBox.TextProperty, new Binding("ValueToAdd"));
                valueToAddTextBox.SetValue(Layoutable.MinWidthProperty, 100d, BindingPriority.Template);
                valueToAddTextBox.SetValue(TextBox.WatermarkProperty, "Wartość do dodania", BindingPriority.Template);

                var nameTextBox = new TextBox();
                grid.Children.Add(nameTextBox);
                nameTextBox.SetValue(ToolTip.TipProperty, "Nazwa", BindingPriority.Template);
                nameTextBox.SetValue(TextBox.WatermarkProperty, "Nazwa Wyświetlana", BindingPriority.Template);
                nameTextBox.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                nameTextBox.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                nameTextBox.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
                // The empty fallback leaves the box blank instead of showing an error value when
                // the Name path cannot be resolved.
                nameTextBox.Bind(TextBox.TextProperty, new Binding("Name") { FallbackValue = "" });

                var addValueButton = new Button();
                grid.Children.Add(addValueButton);
                addValueButton.SetValue(Grid.RowProperty, 3, BindingPriority.Template);
                addValueButton.SetValue(Layoutable.WidthProperty, 250d, BindingPriority.Template);
                addValueButton.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                addValueButton.SetValue(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                addValueButton.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                addValueButton.Classes.Add("StandardEzd");
                addValueButton.Bind(Button.CommandProperty, new Binding("AddValue"));
                // With "A4" typed in the box above, clicking calls the AddValue command with "A4"
                // as its parameter.
                addValueButton.Bind(Button.CommandParameterProperty, new Binding("ValueToAdd"));
                addValueButton.Content = "DODAJ NOWĄ WARTOŚĆ";

                var deleteValueButton = new Button();
                grid.Children.Add(deleteValueButton);
                deleteValueButton.SetValue(Grid.RowProperty, 4, BindingPriority.Template);
                deleteValueButton.SetValue(Layoutable.WidthProperty, 250d, BindingPriority.Template);
                deleteValueButton.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                deleteValueButton.SetValue(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                deleteValueButton.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                deleteValueButton.Classes.Add("StandardEzd");
                // This button binds no command parameter, so DeleteSelectedValue receives nothing
                // from the button itself.
                deleteValueButton.Bind(Button.CommandProperty, new Binding("DeleteSelectedValue"));
                deleteValueButton.Content = "USUŃ WYBRANĄ WARTOŚĆ";

                return root;
            }

            /// <summary>
            /// Creates one menu item whose header is the given label, whose command binds to
            /// commandPath on the inherited data context, and whose icon is a MaterialIcon of the
            /// given kind.
            /// </summary>
            private static MenuItem CreateContextMenuItem(string header, string commandPath, MaterialIconKind iconKind)
            {
                var menuItem = new MenuItem();
                menuItem.SetValue(HeaderedSelectingItemsControl.HeaderProperty, header, BindingPriority.Template);
                menuItem.Bind(MenuItem.CommandProperty, new Binding(commandPath));
                var icon = new MaterialIcon();
                menuItem.SetValue(MenuItem.IconProperty, icon, BindingPriority.Template);
                icon.SetValue(MaterialIcon.KindProperty, iconKind, BindingPriority.Template);
                return menuItem;
            }
        }
    }
}
