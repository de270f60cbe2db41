/*
 * Labelled toggle field whose nullable bool value is null until set, which keeps the unset state
 * distinct from false.
 */
using Avalonia;
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaToggleSwitch : EtykietaZKontrolkaZawartosci
    {
        /// <summary>
        /// Registered with this class as owner, so it hides the inherited Etykieta; both default to
        /// string.Empty.
        /// </summary>
        public static readonly StyledProperty<string> EtykietaProperty = AvaloniaProperty.Register<EtykietaToggleSwitch, string>(nameof(Etykieta), defaultValue: string.Empty);
        public static readonly StyledProperty<bool?> WartoscProperty = AvaloniaProperty.Register<EtykietaToggleSwitch, bool?>(nameof(Wartosc));

        public string Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }

        public bool? Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }
    }
}
