/*
 * Adds an untyped Wartosc value to the template element base. No default is registered, so it
 * reads null until set, and it accepts any object type.
 */
using Avalonia;
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class ElementSzablonuWartoscBase : ElementSzablonuBase
    {
        public static readonly StyledProperty<object> WartoscProperty = AvaloniaProperty.Register<ElementSzablonuWartoscBase, object>(nameof(Wartosc));
        public object Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }
    }
}
