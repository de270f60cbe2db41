/*
 * Fills a Styles collection with class-based styles for TextBox. Each selector matches a TextBox
 * carrying one named class and sets its own alignment, its content alignment, its corner radius
 * and margin, its background and foreground, its width, its font weight or its font size. Most
 * styles are built in a single expression with constant setter values and added straight away. The
 * two background styles also push themselves and their setter onto the context's parent stack,
 * because their value comes from a static resource lookup that resolves through that context.
 * Styles are added in source order, and when several classes on one TextBox set the same property,
 * the style added later takes precedence.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Input;
using Avalonia.Interactivity;
namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class c {
        /// <summary>
        /// No function pointer is taken here, so, unlike the template methods, this method needs no
        /// unsafe context. The root push below is matched by the pop just before the name scope is
        /// set. Between them, only the two resource-backed styles push and pop.
        /// </summary>
        public static void PopulateTextBoxStyles(global::System.IServiceProvider rootServiceProvider, global::Avalonia.Styling.Styles _styles) {
            var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(rootServiceProvider, new object[]{ global::CompiledAvaloniaXaml.c.f.Singleton }, "avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Styles/TextBoxStyles.axaml");
            __context.RootObject = _styles;
            __context.IntermediateRoot = _styles;
            var __parent0 = _styles;
            __context.PushParent(__parent0);
            // Class combines the type selector with a class name, so this style applies only to a
            // TextBox whose Classes include Center. It centers the TextBox itself in the space its
            // parent gives it, on both axes.
            global::Avalonia.Styling.Style __XamlIlScInstance10000 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Center")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10001 = __XamlIlScInstance10000;
            // Setters
            __XamlIlScInstance10001.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Center });
            // Setters
            __XamlIlScInstance10001.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            // Each style is added after its setters are in place, so the collection never holds a
            // half-built style.
            __parent0.Add(__XamlIlScInstance10000);
            // Stretch makes the TextBox fill its layout slot on both axes. If a TextBox carries
            // both Center and Stretch, this later style wins for both properties.
            global::Avalonia.Styling.Style __XamlIlScInstance10002 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Stretch")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10003 = __XamlIlScInstance10002;
            // Setters
            __XamlIlScInstance10003.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Stretch });
            // Setters
            __XamlIlScInstance10003.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Stretch });
            __parent0.Add(__XamlIlScInstance10002);
            // In these compound alignment classes, the first word gives the vertical value and the
            // second the horizontal one. For example, CenterLeft means vertical Center and
            // horizontal Left.
            global::Avalonia.Styling.Style __XamlIlScInstance10004 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("CenterLeft")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10005 = __XamlIlScInstance10004;
            // Setters
            __XamlIlScInstance10005.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Left });
            // Setters
            __XamlIlScInstance10005.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            __parent0.Add(__XamlIlScInstance10004);
            // CenterRight mirrors CenterLeft: the TextBox is centered vertically and pushed to the
            // right edge.
            global::Avalonia.Styling.Style __XamlIlScInstance10006 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("CenterRight")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10007 = __XamlIlScInstance10006;
            // Setters
            __XamlIlScInstance10007.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Right });
            // Setters
            __XamlIlScInstance10007.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            __parent0.Add(__XamlIlScInstance10006);
            // StretchLeft keeps the TextBox at the left edge at its measured width, while it fills
            // the full height of its slot.
            global::Avalonia.Styling.Style __XamlIlScInstance10008 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("StretchLeft")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10009 = __XamlIlScInstance10008;
            // Setters
            __XamlIlScInstance10009.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Left });
            // Setters
            __XamlIlScInstance10009.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Stretch });
            __parent0.Add(__XamlIlScInstance10008);
            // StretchRight is the same as StretchLeft with the TextBox pinned to the right edge
            // instead.
            global::Avalonia.Styling.Style __XamlIlScInstance10010 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("StretchRight")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10011 = __XamlIlScInstance10010;
            // Setters
            __XamlIlScInstance10011.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Right });
            // Setters
            __XamlIlScInstance10011.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Stretch });
            __parent0.Add(__XamlIlScInstance10010);
            // Radius rounds all four corners by 5 and adds a margin of 5 on every side. Two
            // neighbouring TextBoxes with this class therefore sit 10 apart, 5 from each.
            global::Avalonia.Styling.Style __XamlIlScInstance10012 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Radius")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10013 = __XamlIlScInstance10012;
            // Setters
            __XamlIlScInstance10013.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,  Value = new global::Avalonia.CornerRadius(5, 5, 5, 5) });
            // Setters
            __XamlIlScInstance10013.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MarginProperty,  Value = new global::Avalonia.Thickness(5f, 5f, 5f, 5f) });
            __parent0.Add(__XamlIlScInstance10012);
            // The Content styles align the text area inside the TextBox rather than the TextBox
            // itself. ContentCenter centers it on both axes.
            global::Avalonia.Styling.Style __XamlIlScInstance10014 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("ContentCenter")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10015 = __XamlIlScInstance10014;
            // Setters
            __XamlIlScInstance10015.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Center });
            // Setters
            __XamlIlScInstance10015.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.VerticalContentAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            __parent0.Add(__XamlIlScInstance10014);
            // ContentCenterStretch stretches the content horizontally and centers it vertically.
            global::Avalonia.Styling.Style __XamlIlScInstance10016 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("ContentCenterStretch")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10017 = __XamlIlScInstance10016;
            // Setters
            __XamlIlScInstance10017.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Stretch });
            // Setters
            __XamlIlScInstance10017.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.VerticalContentAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            __parent0.Add(__XamlIlScInstance10016);
            // ContentStretchCenter does the reverse of the style above: content is centered
            // horizontally and stretched vertically.
            global::Avalonia.Styling.Style __XamlIlScInstance10018 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("ContentStretchCenter")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10019 = __XamlIlScInstance10018;
            // Setters
            __XamlIlScInstance10019.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Center });
            // Setters
            __XamlIlScInstance10019.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.VerticalContentAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Stretch });
            __parent0.Add(__XamlIlScInstance10018);
            // ContentStretch stretches the content on both axes.
            global::Avalonia.Styling.Style __XamlIlScInstance10020 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("ContentStretch")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10021 = __XamlIlScInstance10020;
            // Setters
            __XamlIlScInstance10021.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Stretch });
            // Setters
            __XamlIlScInstance10021.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.VerticalContentAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Stretch });
            __parent0.Add(__XamlIlScInstance10020);
            // ContentCenterLeft keeps the content at the left and centers it vertically. It is the
            // last of the alignment styles, so it overrides any earlier content style on the same
            // TextBox.
            global::Avalonia.Styling.Style __XamlIlScInstance10022 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("ContentCenterLeft")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10023 = __XamlIlScInstance10022;
            // Setters
            __XamlIlScInstance10023.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty,  Value = global::Avalonia.Layout.HorizontalAlignment.Left });
            // Setters
            __XamlIlScInstance10023.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.TextBox.VerticalContentAlignmentProperty,  Value = global::Avalonia.Layout.VerticalAlignment.Center });
            __parent0.Add(__XamlIlScInstance10022);
            // This style is built in steps rather than in one expression, because it must be on
            // the parent stack while its background resource is resolved.
            global::Avalonia.Styling.Style __XamlIlScInstance10024 = new global::Avalonia.Styling.Style();
            global::Avalonia.Styling.Style __XamlIlScInstance10025 = __XamlIlScInstance10024;
            __context.PushParent(__XamlIlScInstance10025);
            __XamlIlScInstance10025.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Roz"));
            // The setter is kept in a named variable because its Value can be assigned only after
            // the resource lookup below.
            global::Avalonia.Styling.Setter __rozBackgroundSetter = new global::Avalonia.Styling.Setter();
            __context.PushParent(__rozBackgroundSetter);
            __rozBackgroundSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // The target property is set only for the duration of ProvideValue and cleared right
            // after, so a later markup extension on this context does not see a stale target.
            __context.ProvideTargetProperty = XamlIlHelpers.w();
            // A static resource is resolved once, here, by looking up the key Roz through the
            // context and its parents. If that resource is replaced later, the change does not
            // reach this setter.
            object __rozBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("Roz").ProvideValue(__context);
            __context.ProvideTargetProperty = null;
            __rozBackgroundSetter.Value = __rozBackground;
            // After this pop the style is again the top parent. Its second setter, a fixed opaque
            // white foreground with all four ARGB components at 255, needs no lookup and is added
            // directly.
            __context.PopParent();
            // Setters
            __XamlIlScInstance10025.Add((global::Avalonia.Styling.SetterBase)__rozBackgroundSetter);
            // Setters
            __XamlIlScInstance10025.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,  Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(global::Avalonia.Media.Color.FromArgb(255, 255, 255, 255)) });
            __context.PopParent();
            // The style is added after its own pop, so only the root is left on the stack before
            // the next style starts.
            __parent0.Add(__XamlIlScInstance10024);
            // FioletJasny repeats the Roz pattern with its own resource key, pushing and popping
            // the style and its setter in the same nested order.
            global::Avalonia.Styling.Style __XamlIlScInstance10026 = new global::Avalonia.Styling.Style();
            global::Avalonia.Styling.Style __XamlIlScInstance10027 = __XamlIlScInstance10026;
            __context.PushParent(__XamlIlScInstance10027);
            __XamlIlScInstance10027.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("FioletJasny"));
            global::Avalonia.Styling.Setter __fioletJasnyBackgroundSetter = new global::Avalonia.Styling.Setter();
            __context.PushParent(__fioletJasnyBackgroundSetter);
            __fioletJasnyBackgroundSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            __context.ProvideTargetProperty = XamlIlHelpers.w();
            // The key matches the class name, as with Roz, but the two are matched separately: the
            // class against the TextBox's Classes, and the key against resources.
            object __fioletJasnyBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("FioletJasny").ProvideValue(__context);
            __context.ProvideTargetProperty = null;
            __fioletJasnyBackgroundSetter.Value = __fioletJasnyBackground;
            __context.PopParent();
            // Setters
            __XamlIlScInstance10027.Add((global::Avalonia.Styling.SetterBase)__fioletJasnyBackgroundSetter);
            // Setters
            __XamlIlScInstance10027.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,  Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(global::Avalonia.Media.Color.FromArgb(255, 255, 255, 255)) });
            __context.PopParent();
            __parent0.Add(__XamlIlScInstance10026);
            // WidthTyp sets a fixed width of 110 device-independent units.
            global::Avalonia.Styling.Style __XamlIlScInstance10028 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("WidthTyp")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10029 = __XamlIlScInstance10028;
            // Setters
            __XamlIlScInstance10029.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.WidthProperty,  Value = (global::System.Double)(110) });
            __parent0.Add(__XamlIlScInstance10028);
            // WidthNaglowek sets the width to 80. On a TextBox that also has WidthTyp, 80 applies
            // because this style is added later.
            global::Avalonia.Styling.Style __XamlIlScInstance10030 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("WidthNaglowek")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10031 = __XamlIlScInstance10030;
            // Setters
            __XamlIlScInstance10031.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.WidthProperty,  Value = (global::System.Double)(80) });
            __parent0.Add(__XamlIlScInstance10030);
            global::Avalonia.Styling.Style __XamlIlScInstance10032 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Bold")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10033 = __XamlIlScInstance10032;
            // Setters
            __XamlIlScInstance10033.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty,  Value = global::Avalonia.Media.FontWeight.Bold });
            __parent0.Add(__XamlIlScInstance10032);
            // Bigger sets an absolute font size of 16; it does not scale the inherited size.
            global::Avalonia.Styling.Style __XamlIlScInstance10034 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("Bigger")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10035 = __XamlIlScInstance10034;
            // Setters
            __XamlIlScInstance10035.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,  Value = (global::System.Double)(16) });
            __parent0.Add(__XamlIlScInstance10034);
            // KolorOpis sets an opaque light-gray foreground, 211 on each color channel with alpha
            // 255. On a TextBox that also has Roz or FioletJasny, this later style replaces their
            // white text.
            global::Avalonia.Styling.Style __XamlIlScInstance10036 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox)), (global::System.String)("KolorOpis")) };
            global::Avalonia.Styling.Style __XamlIlScInstance10037 = __XamlIlScInstance10036;
            // Setters
            __XamlIlScInstance10037.Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,  Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(global::Avalonia.Media.Color.FromArgb(255, 211, 211, 211)) });
            __parent0.Add(__XamlIlScInstance10036);
            // This pop matches the root push at the start of the method and leaves the parent
            // stack empty.
            __context.PopParent();
            
            // The name scope is attached only when the root is a StyledElement. In every case it
            // is still completed below.
            if (__parent0 is global::Avalonia.StyledElement __parent0_StyledElement) {
                global::Avalonia.Controls.NameScope.SetNameScope(__parent0_StyledElement, __context.AvaloniaNameScope);
            }
            __context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Each call creates, fills and returns a separate Styles instance, so callers never share
        /// one.
        /// </summary>
        public static  global::Avalonia.Styling.Styles BuildTextBoxStyles(global::System.IServiceProvider rootServiceProvider) {
            var __XamlIlScInstance10039 = new global::Avalonia.Styling.Styles();
            PopulateTextBoxStyles(rootServiceProvider, __XamlIlScInstance10039);
            return __XamlIlScInstance10039;
        }
    }
}
