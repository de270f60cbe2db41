/*
 * Labelled slider field holding a nullable double value, a tick frequency, a minimum and a
 * maximum, added on top of the labelled-content base.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaSlider : EtykietaZKontrolkaZawartosci
    {
        /// <summary>
        /// Owned by this class, so it hides the inherited Etykieta. It also registers no default,
        /// so it reads null where the inherited one starts as string.Empty.
        /// </summary>
        public static readonly StyledProperty<string> EtykietaProperty = AvaloniaProperty.Register<EtykietaSlider, string>(nameof(Etykieta));
        /// <summary>
        /// Defaults to 0.1 and, being nullable, may also be set to null.
        /// </summary>
        public static readonly StyledProperty<double?> TickFrequencyProperty = AvaloniaProperty.Register<EtykietaSlider, double?>(nameof(TickFrequency), defaultValue: 0.1D);
        public static readonly StyledProperty<double?> WartoscProperty = AvaloniaProperty.Register<EtykietaSlider, double?>(nameof(Wartosc), defaultValue: 0D);
        public static readonly StyledProperty<double> MinimumProperty = AvaloniaProperty.Register<EtykietaSlider, double>(nameof(Minimum), defaultValue: 0D);
        /// <summary>
        /// With Minimum 0 and Maximum double.MaxValue by default, only negative values fall outside
        /// the default range.
        /// </summary>
        public static readonly StyledProperty<double> MaximumProperty = AvaloniaProperty.Register<EtykietaSlider, double>(nameof(Maximum), defaultValue: double.MaxValue);

        public string Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }

        public double? TickFrequency
        {
            get => GetValue(TickFrequencyProperty);
            set => SetValue(TickFrequencyProperty, value);
        }

        public double? Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }

        public double Minimum
        {
            get => GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }
        public double Maximum
        {
            get => GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }
    }
}
