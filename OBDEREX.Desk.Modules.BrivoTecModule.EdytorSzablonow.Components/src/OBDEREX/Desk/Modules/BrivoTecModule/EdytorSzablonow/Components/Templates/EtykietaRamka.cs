/*
 * Content control that pairs its content with an Etykieta typed as object, so the label may be
 * text or any other content; it derives straight from ContentControl.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Metadata;
using System.Runtime.CompilerServices;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaRamka : ContentControl
    {
        public static readonly StyledProperty<object> EtykietaProperty = AvaloniaProperty.Register<EtykietaRamka, object>(nameof(Etykieta));

        public object Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }
    }
}
