/*
 * Content control that exposes only an ItemsSource property, which takes any non-generic
 * IEnumerable and reads null until set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using System.Collections;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates
{
    public class ListaElementow : ContentControl
    {
        #region StyledProperty

        /// <summary>
        /// Owned by ListaElementow, so it is a separate property from
        /// EtykietaComboBox.ItemsSourceProperty despite the shared name.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> ItemsSourceProperty =
            AvaloniaProperty.Register<ListaElementow, IEnumerable>(nameof(ItemsSource));

        #endregion

        #region Properties

        public IEnumerable ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        #endregion
    }
}
