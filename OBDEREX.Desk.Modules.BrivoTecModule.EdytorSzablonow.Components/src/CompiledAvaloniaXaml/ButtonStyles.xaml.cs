/*
 * Builds a set of Avalonia styles that target Button controls by style class, each class setting
 * alignment, content alignment, font weight, margin, colours or a fixed size. ah creates an empty
 * Styles collection and passes it to ag, which appends every style in a fixed order; ag can also
 * be called on its own to fill an existing collection. Every selector comes from ButtonWithClass,
 * and the three size classes are built by SizedButton, so they differ only in width. The
 * serviceProvider argument is passed along but never read.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class c
    {
        public static void ag(global::System.IServiceProvider serviceProvider, Styles styles)
        {
            // Classes can be combined on one button; when two matching styles of equal specificity
            // set the same property, the one added later wins, so a button with both Stretch and
            // Center ends up centred.
            var stretch = new Style { Selector = ButtonWithClass("Stretch") };
            stretch.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            stretch.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            styles.Add(stretch);

            var center = new Style { Selector = ButtonWithClass("Center") };
            center.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            center.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            styles.Add(center);

            var contentCenter = new Style { Selector = ButtonWithClass("ContentCenter") };
            contentCenter.Add(new Setter { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            contentCenter.Add(new Setter { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Center });
            styles.Add(contentCenter);

            // Unlike ContentCenter, this stretches content horizontally while still centring it
            // vertically.
            var contentCenterStretch = new Style { Selector = ButtonWithClass("ContentCenterStretch") };
            contentCenterStretch.Add(new Setter { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Stretch });
            contentCenterStretch.Add(new Setter { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Center });
            styles.Add(contentCenterStretch);

            var darkViolet = new Style { Selector = ButtonWithClass("FioletCiemny") };
            darkViolet.Add(new Setter { Property = TemplatedControl.ForegroundProperty, Value = new ImmutableSolidColorBrush(0xFFFFFFFF) });
            // The background is a dynamic resource lookup keyed "FioletCiemny", so it follows
            // changes to that resource at runtime rather than being fixed here.
            darkViolet.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("FioletCiemny") });
            styles.Add(darkViolet);

            // Adding the :focus pseudoclass makes this selector more specific, so only while a
            // FioletCiemny button has focus is its background swapped for the "FioletJasny"
            // resource; the foreground set above is untouched.
            var darkVioletFocus = new Style { Selector = ButtonWithClass("FioletCiemny").Class(":focus") };
            darkVioletFocus.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("FioletJasny") });
            styles.Add(darkVioletFocus);

            var fontNormal = new Style { Selector = ButtonWithClass("FontNormal") };
            fontNormal.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.Regular });
            styles.Add(fontNormal);

            var fontBold = new Style { Selector = ButtonWithClass("FontBold") };
            fontBold.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.Bold });
            styles.Add(fontBold);

            var margin = new Style { Selector = ButtonWithClass("Margin") };
            // Applies the same margin of 5 on all four sides.
            margin.Add(new Setter { Property = Layoutable.MarginProperty, Value = new Thickness(5.0, 5.0, 5.0, 5.0) });
            styles.Add(margin);

            // Widths are 70, 110 and 200; height and font size come from SizedButton and are the
            // same for all three.
            styles.Add(SizedButton("CommandButton", 70.0));
            styles.Add(SizedButton("FileSelectButton", 110.0));
            styles.Add(SizedButton("Long", 200.0));
        }

        public static Styles ah(global::System.IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            ag(serviceProvider, styles);
            return styles;
        }

        private static Selector ButtonWithClass(string className)
        {
            // OfType with a null previous selector starts a new selector matching the exact Button
            // type, not derived types; Class then adds the class requirement, so "Margin" yields
            // Button.Margin.
            return Selectors.Class(Selectors.OfType(null, typeof(Button)), className);
        }

        /// <summary>
        /// Example: SizedButton("Long", 200.0) produces a Button.Long style giving a 200 by 30
        /// button with font size 14.
        /// </summary>
        private static Style SizedButton(string className, double width)
        {
            var style = new Style { Selector = ButtonWithClass(className) };
            style.Add(new Setter { Property = Layoutable.WidthProperty, Value = width });
            style.Add(new Setter { Property = Layoutable.HeightProperty, Value = 30.0 });
            style.Add(new Setter { Property = TemplatedControl.FontSizeProperty, Value = 14.0 });
            return style;
        }
    }
}
