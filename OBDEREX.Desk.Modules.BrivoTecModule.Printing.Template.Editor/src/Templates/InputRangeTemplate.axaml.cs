/*
 * Templated control with a single styled string property, Tresc, for its control template to bind
 * to. No default is registered, so Tresc starts as null.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;


namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class InputRangeTemplate : TemplatedControl
    {
        public static readonly StyledProperty<string> TrescProperty =
        AvaloniaProperty.Register<InputRangeTemplate, string>(
            nameof(Tresc));

        public string Tresc
        {
            get => GetValue(TrescProperty);
            set => SetValue(TrescProperty, value);
        }
    }

}
