/*
 * Base Avalonia content control for a template element. It exposes a name, type, description and
 * nullable decimal X and Y positions as styled properties, so each can be bound, styled and
 * inherited by subclasses such as ElementSzablonuWartoscBase.
 */
using Avalonia;
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class ElementSzablonuBase : ContentControl
    {
        /// <summary>
        /// The three text properties default to string.Empty, not null, so a binding that reads
        /// them before any set gets an empty string.
        /// </summary>
        public static readonly StyledProperty<string> NazwaProperty = AvaloniaProperty.Register<ElementSzablonuBase, string>(nameof(Nazwa), defaultValue: string.Empty);
        public static readonly StyledProperty<string> TypProperty = AvaloniaProperty.Register<ElementSzablonuBase, string>(nameof(Typ), defaultValue: string.Empty);
        public static readonly StyledProperty<string> OpisProperty = AvaloniaProperty.Register<ElementSzablonuBase, string>(nameof(Opis), defaultValue: string.Empty);
        /// <summary>
        /// The literal 0 converts to a decimal? of 0, so an unset position reads as 0 rather than
        /// null; null appears only when it is set explicitly.
        /// </summary>
        public static readonly StyledProperty<decimal?> PozycjaXProperty = AvaloniaProperty.Register<ElementSzablonuBase, decimal?>(nameof(PozycjaX), defaultValue: 0);
        public static readonly StyledProperty<decimal?> PozycjaYProperty = AvaloniaProperty.Register<ElementSzablonuBase, decimal?>(nameof(PozycjaY), defaultValue: 0);
        public string Nazwa
        {
            get => GetValue(NazwaProperty);
            set => SetValue(NazwaProperty, value);
        }

        public string Typ
        {
            get => GetValue(TypProperty);
            set => SetValue(TypProperty, value);
        }

        public string Opis
        {
            get => GetValue(OpisProperty);
            set => SetValue(OpisProperty, value);
        }
        public decimal? PozycjaX
        {
            get => GetValue(PozycjaXProperty);
            set => SetValue(PozycjaXProperty, value);
        }

        public decimal? PozycjaY
        {
            get => GetValue(PozycjaYProperty);
            set => SetValue(PozycjaYProperty, value);
        }
    }
}
