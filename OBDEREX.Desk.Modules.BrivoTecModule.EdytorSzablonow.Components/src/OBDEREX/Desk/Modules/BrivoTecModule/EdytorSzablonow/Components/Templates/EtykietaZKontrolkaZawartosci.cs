/*
 * Base for the labelled controls. It adds a label text, a label width and a control height as
 * styled properties, with integer defaults kept in protected static fields that subclasses can
 * also read.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Metadata;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaZKontrolkaZawartosci : ContentControl
    {
        /// <summary>
        /// These must stay declared above the registrations below. Static initializers run in
        /// textual order, so moving them lower would register defaults of 0.
        /// </summary>
        protected static readonly int EtykietaSzerokoscDefault = 135;
        protected static readonly int WysokoscKontrolkiDefault = 40;

        public static readonly StyledProperty<string> EtykietaProperty = AvaloniaProperty.Register<EtykietaZKontrolkaZawartosci, string>(nameof(Etykieta), defaultValue: string.Empty);
        /// <summary>
        /// Label width defaults to 135 and control height to 40, both taken from the fields above.
        /// </summary>
        public static readonly StyledProperty<int> SzerokoscEtykietyProperty = AvaloniaProperty.Register<EtykietaZKontrolkaZawartosci, int>(nameof(SzerokoscEtykiety), defaultValue: EtykietaSzerokoscDefault);
        public static readonly StyledProperty<int> WysokoscKontrolkiProperty = AvaloniaProperty.Register<EtykietaZKontrolkaZawartosci, int>(nameof(WysokoscKontrolki), defaultValue: WysokoscKontrolkiDefault);
        
        public string Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }

        public int SzerokoscEtykiety
        {
            get => GetValue(SzerokoscEtykietyProperty);
            set => SetValue(SzerokoscEtykietyProperty, value);
        }
        public int WysokoscKontrolki
        {
            get => GetValue(WysokoscKontrolkiProperty);
            set => SetValue(WysokoscKontrolkiProperty, value);
        }
    }
}
