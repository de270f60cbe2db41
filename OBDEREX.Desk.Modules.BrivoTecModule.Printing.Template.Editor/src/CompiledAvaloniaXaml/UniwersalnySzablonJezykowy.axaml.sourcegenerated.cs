/*
 * Builds the visual tree for a UniwersalnySzablonJezykowy editor: a Panel whose context menu
 * offers four commands, holding an EditorBorder around a two-column, two-row Grid. The commands
 * are found by name through ordinary bindings ("Delete", "Left", "Right", "Clear"), and each
 * receives the templated parent's Wartosc as its parameter. Most other values come from the
 * templated parent through TemplateBinding, so the tree only gets its content when it is applied
 * as the template of a UniwersalnySzablonJezykowy control. The TextBox is the one element that
 * writes back, through a two-way binding to Wartosc.
 */
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The attribute hides the class from editor completion lists without changing its
    /// accessibility.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static class UniwersalnySzablonJezykowyTemplates
    {
        /// <summary>
        /// Nested types default to private, so Build can only be reached through code inside
        /// UniwersalnySzablonJezykowyTemplates.
        /// </summary>
        sealed class EditorTemplate
        {
            /// <summary>
            /// Each call creates a new, independent tree and returns it as object, so the caller
            /// must cast the result to Panel. The serviceProvider argument is not read here.
            /// </summary>
            public static object Build(global::System.IServiceProvider serviceProvider)
            {
                // The context menu is attached to the outer Panel, so it covers the whole editor
                // area, not just one child.
                var __root = new global::Avalonia.Controls.Panel
                {
                    ContextMenu = new global::Avalonia.Controls.ContextMenu
                    {
                        // The items appear in the order they are added: Delete, Left, Right,
                        // Clear.
                        Items =
                        {
                            new global::Avalonia.Controls.MenuItem
                            {
                                // The command comes from a path binding against the item's
                                // DataContext rather than the templated parent. If that context
                                // has no Delete member, the binding yields no command. The
                                // parameter is the current Wartosc, so the handler gets the text
                                // value and not the control.
                                Header = "Usuń",
                                IsEnabled = true,
                                [!global::Avalonia.Controls.MenuItem.CommandProperty] = new global::Avalonia.Data.Binding("Delete"),
                                [!global::Avalonia.Controls.MenuItem.CommandParameterProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.WartoscProperty),
                                Icon = new global::Material.Icons.Avalonia.MaterialIcon
                                {
                                    Kind = global::Material.Icons.MaterialIconKind.Delete,
                                }
                            },
                            new global::Avalonia.Controls.MenuItem
                            {
                                // Same pattern as the first item, but bound to Left and with no
                                // explicit IsEnabled.
                                Header = "Lewo",
                                [!global::Avalonia.Controls.MenuItem.CommandProperty] = new global::Avalonia.Data.Binding("Left"),
                                [!global::Avalonia.Controls.MenuItem.CommandParameterProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.WartoscProperty),
                                Icon = new global::Material.Icons.Avalonia.MaterialIcon
                                {
                                    Kind = global::Material.Icons.MaterialIconKind.ArrowLeft,
                                }
                            },
                            new global::Avalonia.Controls.MenuItem
                            {
                                // Bound to Right and given the same Wartosc parameter, so Left and
                                // Right handlers see identical input.
                                Header = "Prawo",
                                [!global::Avalonia.Controls.MenuItem.CommandProperty] = new global::Avalonia.Data.Binding("Right"),
                                [!global::Avalonia.Controls.MenuItem.CommandParameterProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.WartoscProperty),
                                Icon = new global::Material.Icons.Avalonia.MaterialIcon
                                {
                                    Kind = global::Material.Icons.MaterialIconKind.ArrowRight,
                                }
                            },
                            new global::Avalonia.Controls.MenuItem
                            {
                                // The Clear command also receives Wartosc, which means its handler
                                // gets the value being cleared.
                                Header = "Wyczyść",
                                [!global::Avalonia.Controls.MenuItem.CommandProperty] = new global::Avalonia.Data.Binding("Clear"),
                                [!global::Avalonia.Controls.MenuItem.CommandParameterProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.WartoscProperty),
                                Icon = new global::Material.Icons.Avalonia.MaterialIcon
                                {
                                    Kind = global::Material.Icons.MaterialIconKind.DeleteEmpty,
                                }
                            },
                        }
                    }
                };
                // The Panel's only child is this EditorBorder; all visible editing content sits
                // inside its Grid.
                __root.Children.Add(
                new global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.EditorBorder
                {
                    Content = new global::Avalonia.Controls.Grid
                    {
                        // The tooltip is set on the Grid, so hovering over any of its cells shows
                        // NazwaWyswietlanaPodpowiedzi.
                        [!global::Avalonia.Controls.ToolTip.TipProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.NazwaWyswietlanaPodpowiedziProperty),
                        ColumnDefinitions =
                        {
                            new global::Avalonia.Controls.ColumnDefinition
                            {
                                // This 10-pixel column holds only the small icon in the bottom
                                // row.
                                Width = new global::Avalonia.Controls.GridLength(10, global::Avalonia.Controls.GridUnitType.Pixel),
                            },
                            new global::Avalonia.Controls.ColumnDefinition
                            {
                                // The star column takes all remaining width. For example, a
                                // 200-pixel-wide grid leaves 190 pixels for the label.
                                Width = new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star),
                            }
                        },
                        RowDefinitions =
                        {
                            new global::Avalonia.Controls.RowDefinition
                            {
                                // The star row absorbs the spare height. For example, a
                                // 100-pixel-high grid gives the TextBox 85 pixels and the caption
                                // row 15.
                                Height = new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star),
                            },
                            new global::Avalonia.Controls.RowDefinition
                            {
                                // This fixed 15-pixel row holds the icon and the caption.
                                Height = new global::Avalonia.Controls.GridLength(15, global::Avalonia.Controls.GridUnitType.Pixel),
                            }
                        },
                        Children =
                        {
                            new global::Avalonia.Controls.TextBox
                            {
                                // The InputStyle class lets style selectors target this TextBox.
                                // Setting ColumnSpan to 2 stretches it across both columns, so the
                                // 10-pixel icon column does not narrow it.
                                Classes =
                                {
                                    "InputStyle",
                                },
                                [global::Avalonia.Controls.Grid.RowProperty] = 0,
                                [global::Avalonia.Controls.Grid.ColumnProperty] = 0,
                                [global::Avalonia.Controls.Grid.ColumnSpanProperty] = 2,
                                Margin = new global::Avalonia.Thickness(0,0,0,0),
                                AcceptsReturn = true,
                                [!global::Avalonia.Controls.TextBox.WatermarkProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.ZnakWodnyProperty),
                                [!global::Avalonia.Controls.TextBox.TextProperty] = new global::Avalonia.Data.Binding("Wartosc")
                                {
                                    // The binding uses a RelativeSource to the templated parent
                                    // with TwoWay mode, so typed text is written back to Wartosc.
                                    // The TemplateBindings elsewhere in this tree set no mode and
                                    // only read values.
                                    Mode = global::Avalonia.Data.BindingMode.TwoWay,
                                    RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.TemplatedParent),
                                },
                            },
                            new global::Material.Icons.Avalonia.MaterialIcon
                            {
                                // The Ikona class is the styling hook for the icon. The icon sits
                                // in row 1, column 0, and its Kind follows the Ikona property.
                                Classes =
                                {
                                    "Ikona",
                                },
                                [global::Avalonia.Controls.Grid.RowProperty] = 1,
                                [global::Avalonia.Controls.Grid.ColumnProperty] = 0,
                                Margin = new global::Avalonia.Thickness(0,0,0,0),
                                Padding = new global::Avalonia.Thickness(0,0,0,0),
                                [!global::Material.Icons.Avalonia.MaterialIcon.KindProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.IkonaProperty),
                            },
                            new global::Avalonia.Controls.Label
                            {
                                // The label sits in row 1, column 1, beside the icon. Its content
                                // comes from NazwaWyswietlanaKontrolki. The 10-point font,
                                // together with zero margin and padding, keeps the text inside the
                                // 15-pixel row.
                                Classes =
                                {
                                    "Etykieta",
                                },
                                [global::Avalonia.Controls.Grid.RowProperty] = 1,
                                [global::Avalonia.Controls.Grid.ColumnProperty] = 1,
                                Margin = new global::Avalonia.Thickness(0,0,0,0),
                                Padding = new global::Avalonia.Thickness(0,0,0,0),
                                FontSize = 10,
                                [!global::Avalonia.Controls.ContentControl.ContentProperty] = new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates.UniwersalnySzablonJezykowy.NazwaWyswietlanaKontrolkiProperty),
                            },
                        },
                    },
                });
                // The Panel is returned only after its single child has been added, so callers
                // always receive the complete tree.
                return __root;
            }
        }
    }
}
