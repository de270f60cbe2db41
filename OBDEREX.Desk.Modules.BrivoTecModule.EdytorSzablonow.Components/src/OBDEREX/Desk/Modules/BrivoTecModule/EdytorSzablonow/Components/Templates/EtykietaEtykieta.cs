/*
 * Labelled field that adds an untyped Wartosc value, null until set, to the labelled-content base.
 */
using Avalonia;
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaEtykieta : EtykietaZKontrolkaZawartosci
    {
        public static readonly StyledProperty<object> WartoscProperty = AvaloniaProperty.Register<EtykietaEtykieta, object>(nameof(Wartosc));
        public object Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }
    }
}
