/*
 * Labelled numeric field holding a nullable decimal value, an increment, a minimum and a maximum,
 * all as styled properties added on top of the labelled-content base.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaNumericUpDown : EtykietaZKontrolkaZawartosci
    {
        /// <summary>
        /// Registered again with this class as owner, so this Etykieta hides the inherited one: it
        /// is a separate property from EtykietaZKontrolkaZawartosci.EtykietaProperty, and setting
        /// one leaves the other unchanged.
        /// </summary>
        public static readonly StyledProperty<string> EtykietaProperty = AvaloniaProperty.Register<EtykietaNumericUpDown, string>(nameof(Etykieta), defaultValue: string.Empty);
        /// <summary>
        /// Defaults to 0, not null, so a fresh control starts at zero; null appears only when set
        /// explicitly.
        /// </summary>
        public static readonly StyledProperty<decimal?> WartoscProperty = AvaloniaProperty.Register<EtykietaNumericUpDown, decimal?>(nameof(Wartosc), defaultValue: 0);
        public static readonly StyledProperty<decimal> IncrementProperty = AvaloniaProperty.Register<EtykietaNumericUpDown, decimal>(nameof(Increment), defaultValue: 1);
        /// <summary>
        /// The int limits convert to decimal, which gives a default range of -2147483648 to
        /// 2147483647 rather than the full decimal range.
        /// </summary>
        public static readonly StyledProperty<decimal> MinimumProperty = AvaloniaProperty.Register<EtykietaNumericUpDown, decimal>(nameof(Minimum), defaultValue: int.MinValue);
        public static readonly StyledProperty<decimal> MaximumProperty = AvaloniaProperty.Register<EtykietaNumericUpDown, decimal>(nameof(Maximum), defaultValue: int.MaxValue);

        public string Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }
        public decimal? Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }

        public decimal Increment
        {
            get => GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public decimal Minimum
        {
            get => GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }
        public decimal Maximum
        {
            get => GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }
    }
}
