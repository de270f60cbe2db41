/*
 * Describes a template type as a key, a display name and a default width and height, each raising
 * a ReactiveUI change notification when it changes. ToString returns Name, so controls that show
 * the object as text display its name.
 */
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace EdytorSzablonow.ViewModels.Models
{
    /// <summary>
    /// Typ definiuje wymiar
    /// </summary>
    public class TypSzablonu : ReactiveObject
    {
        /// <summary>
        /// Both _key and _name start as null until they are assigned.
        /// </summary>
        private string _key;
        /// <summary>
        /// Klucz
        /// </summary>
        public string Key
        {
            get => _key;
            // RaiseAndSetIfChanged assigns and notifies only when the new value differs from the
            // current one, so assigning the same key again raises nothing.
            set => this.RaiseAndSetIfChanged(ref _key, value);
        }

        private string _name;
        /// <summary>
        /// Nazwa wyświetlana
        /// </summary>
        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        

        /// <summary>
        /// The decimal fields default to 0 until a size is assigned.
        /// </summary>
        private decimal _szerokosc;
        /// <summary>
        /// Domyślna szerokość
        /// </summary>
        public decimal Szerokosc
        {
            get => _szerokosc;
            // The value is stored as given, so zero or negative sizes are accepted.
            set => this.RaiseAndSetIfChanged(ref _szerokosc, value);
        }

        private decimal _wysokosc;
        /// <summary>
        /// Domyślna wysokość
        /// </summary>
        public decimal Wysokosc
        {
            get => _wysokosc;
            set => this.RaiseAndSetIfChanged(ref _wysokosc, value);
        }

        /// <inheritdoc />
        public override string ToString() => Name;
    }

}
