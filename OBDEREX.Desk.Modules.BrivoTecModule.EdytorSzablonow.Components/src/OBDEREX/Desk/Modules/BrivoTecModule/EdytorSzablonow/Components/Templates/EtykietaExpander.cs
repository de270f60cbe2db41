/*
 * Content control that pairs its content with a string Etykieta. It derives straight from
 * ContentControl, so unlike the labelled fields it has no label width or control height
 * properties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Metadata;
using System.Runtime.CompilerServices;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class EtykietaExpander : ContentControl
    {
        public static readonly StyledProperty<string> EtykietaProperty = AvaloniaProperty.Register<EtykietaExpander, string>(nameof(Etykieta));

        public string Etykieta
        {
            get => GetValue(EtykietaProperty);
            set => SetValue(EtykietaProperty, value);
        }
    }
}
