/*
 * Templated control with no logic of its own. It only exposes three styled properties, Value,
 * ItemsSource and EditIsActive, which its control template and styles can bind to.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System.Collections;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class CellDeskTemplate : TemplatedControl
    {
        /// <summary>
        /// Value defaults to an empty string rather than null.
        /// </summary>
        public static readonly StyledProperty<object> ValueProperty =
        AvaloniaProperty.Register<CellDeskTemplate, object>(
            nameof(Value), "");

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// No default is registered, so ItemsSource starts as null.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> ItemsSourceProperty =
        AvaloniaProperty.Register<CellDeskTemplate, IEnumerable>(
            nameof(ItemsSource));

        public IEnumerable ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly StyledProperty<bool> EditIsActiveProperty =
        AvaloniaProperty.Register<CellDeskTemplate, bool>(
            nameof(EditIsActive), false);

        public bool EditIsActive
        {
            get => GetValue(EditIsActiveProperty);
            set => SetValue(EditIsActiveProperty, value);
        }

    }

}
