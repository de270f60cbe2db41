/*
 * Declares a ContentControl with styled properties for corner radius, border thickness, padding,
 * margin, a collection of MenuItemSource entries, an edit flag, and arrow width and height. Each
 * property is a plain wrapper over GetValue and SetValue, so its value can come from a style, a
 * binding or code, and its default comes from the registration.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System.Collections.ObjectModel;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public partial class SettingsWrapperTemplate : ContentControl
    {
        /// <summary>
        /// CornerRadius.Parse("5") gives a radius of 5 on all four corners; Thickness.Parse with a
        /// single number likewise applies it to all four sides, e.g. "1" gives 1 for left, top,
        /// right and bottom.
        /// </summary>
        public static readonly StyledProperty<CornerRadius> CornerRadiusProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, CornerRadius>(
            nameof(CornerRadius), CornerRadius.Parse("5"));

        public CornerRadius CornerRadius
        {
            get => GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// These properties are registered on SettingsWrapperTemplate itself, so the new members
        /// hide the inherited properties of the same name and store their values separately from
        /// them.
        /// </summary>
        public static readonly StyledProperty<Thickness> BorderThicknessProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, Thickness>(
            nameof(BorderThickness), Thickness.Parse("1"));
        
        public Thickness BorderThickness
        {
            get => GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
        
        public static readonly StyledProperty<Thickness> PaddingProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, Thickness>(
            nameof(Padding), Thickness.Parse("5"));
        
        public Thickness Padding
        {
            get => GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        
        public static readonly StyledProperty<Thickness> MarginProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, Thickness>(
            nameof(Margin), Thickness.Parse("5"));
        
        public Thickness Margin
        {
            get => GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        /// <summary>
        /// The default collection is created once, when the property is registered, so every
        /// instance that never sets ItemsSource shares that same collection, and items added
        /// through one such control appear in all of them.
        /// </summary>
        public static readonly StyledProperty<ObservableCollection<MenuItemSource>> ItemsSourceProperty =
            AvaloniaProperty.Register<SettingsWrapperTemplate, ObservableCollection<MenuItemSource>>(
                nameof(ItemsSource), new ObservableCollection<MenuItemSource>());
        
        public ObservableCollection<MenuItemSource> ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Defaults to false; this class only stores the flag and never reads it.
        /// </summary>
        public static readonly StyledProperty<bool> EditIsActiveProperty =
            AvaloniaProperty.Register<SettingsWrapperTemplate, bool>(
                nameof(EditIsActive), false);

        public bool EditIsActive
        {
            get => GetValue(EditIsActiveProperty);
            set => SetValue(EditIsActiveProperty, value);
        }

        /// <summary>
        /// Arrow width and height each default to 10 and are set independently of each other.
        /// </summary>
        public static readonly StyledProperty<double> ArrowsWidthProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, double>(
            nameof(ArrowsWidth), 10);
        
        public double ArrowsWidth
        {
            get => GetValue(ArrowsWidthProperty);
            set => SetValue(ArrowsWidthProperty, value);
        }
        
        public static readonly StyledProperty<double> ArrowsHeightProperty = AvaloniaProperty.Register<SettingsWrapperTemplate, double>(
            nameof(ArrowsHeight), 10);
        
        public double ArrowsHeight
        {
            get => GetValue(ArrowsHeightProperty);
            set => SetValue(ArrowsHeightProperty, value);
        }

    }
}
