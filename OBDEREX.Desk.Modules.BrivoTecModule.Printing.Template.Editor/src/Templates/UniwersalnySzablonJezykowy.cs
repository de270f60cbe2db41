/*
 * Declares a templated control that only stores values for its control template to bind to: three
 * display strings with non-empty defaults, a Material icon kind, an untyped Wartosc value, and
 * four ReactiveCommand slots named Delete, Left, Prawo and Wyczysc. Every property is a styled
 * property behind a GetValue/SetValue wrapper, so owners set it by binding or style and the
 * template reads it back. The control holds no logic of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Material.Icons;
using ReactiveUI;
using System.Reactive;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class UniwersalnySzablonJezykowy : TemplatedControl
    {
        /// <summary>
        /// An instance that never sets these strings reads these default strings rather than null,
        /// so template bindings always receive text.
        /// </summary>
        public static readonly StyledProperty<string> NazwaWyswietlanaPodpowiedziProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, string>(
            nameof(NazwaWyswietlanaPodpowiedzi), "Wartość domyślna");

        public string NazwaWyswietlanaPodpowiedzi
        {
            get => GetValue(NazwaWyswietlanaPodpowiedziProperty);
            set => SetValue(NazwaWyswietlanaPodpowiedziProperty, value);
        }
        
        public static readonly StyledProperty<string> NazwaWyswietlanaKontrolkiProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, string>(
            nameof(NazwaWyswietlanaKontrolki), "Wartość domyślna nazwa");

        public string NazwaWyswietlanaKontrolki
        {
            get => GetValue(NazwaWyswietlanaKontrolkiProperty);
            set => SetValue(NazwaWyswietlanaKontrolkiProperty, value);
        }
        
        public static readonly StyledProperty<string> ZnakWodnyProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, string>(
            nameof(ZnakWodny), "Wartość domyślna znak wodny");

        public string ZnakWodny
        {
            get => GetValue(ZnakWodnyProperty);
            set => SetValue(ZnakWodnyProperty, value);
        }
        
        /// <summary>
        /// TextBoxMinus is used whenever Ikona is never set.
        /// </summary>
        public static readonly StyledProperty<MaterialIconKind> IkonaProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, MaterialIconKind>(
            nameof(Ikona), MaterialIconKind.TextBoxMinus);

        public MaterialIconKind Ikona
        {
            get => GetValue(IkonaProperty);
            set => SetValue(IkonaProperty, value);
        }

        /// <summary>
        /// Typed as object with a null default, so any value can be bound, and value types are
        /// boxed; the template receives null until a value is set.
        /// </summary>
        public static readonly StyledProperty<object> WartoscProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, object>(
            nameof(Wartosc), null);

        public object Wartosc
        {
            get => GetValue(WartoscProperty);
            set => SetValue(WartoscProperty, value);
        }
        /// <summary>
        /// Each command slot defaults to null, takes a string parameter and returns Unit, so
        /// anything bound to an unset slot has no command to run.
        /// </summary>
        public static readonly StyledProperty<ReactiveCommand<string, Unit>> DeleteProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, ReactiveCommand<string, Unit>>(
            nameof(Delete), null);

        public ReactiveCommand<string, Unit> Delete
        {
            get => GetValue(DeleteProperty);
            set => SetValue(DeleteProperty, value);
        }
        
        public static readonly StyledProperty<ReactiveCommand<string, Unit>> LeftProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, ReactiveCommand<string, Unit>>(
            nameof(Left), null);

        public ReactiveCommand<string, Unit> Left
        {
            get => GetValue(LeftProperty);
            set => SetValue(LeftProperty, value);
        }
        
        public static readonly StyledProperty<ReactiveCommand<string, Unit>> PrawoProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, ReactiveCommand<string, Unit>>(
            nameof(Prawo), null);

        public ReactiveCommand<string, Unit> Prawo
        {
            get => GetValue(PrawoProperty);
            set => SetValue(PrawoProperty, value);
        }
            public static readonly StyledProperty<ReactiveCommand<string, Unit>> WyczyscProperty = AvaloniaProperty.Register<UniwersalnySzablonJezykowy, ReactiveCommand<string, Unit>>(
            nameof(Wyczysc), null);

        public ReactiveCommand<string, Unit> Wyczysc
        {
            get => GetValue(WyczyscProperty);
            set => SetValue(WyczyscProperty, value);
        }

        /// <summary>
        /// All defaults come from the property registrations, so the constructor sets nothing.
        /// </summary>
        public UniwersalnySzablonJezykowy()
        {
            
        }
    }
}
