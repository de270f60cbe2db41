/*
 * Labelled combo-box field that adds an untyped selected value and an item source to the
 * labelled-content base; both read null until set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using System.Collections;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaComboBox : EtykietaZKontrolkaZawartosci
    {
        public static readonly StyledProperty<object> WartoscProperty = AvaloniaProperty.Register<EtykietaComboBox, object>(nameof(Wartosc));
        /// <summary>
        /// Accepts any non-generic IEnumerable, so generic lists and other collections can be bound
        /// without conversion.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> ItemsSourceProperty = AvaloniaProperty.Register<EtykietaComboBox, IEnumerable>(nameof(ItemsSource));
        
        public object Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
    }
}
