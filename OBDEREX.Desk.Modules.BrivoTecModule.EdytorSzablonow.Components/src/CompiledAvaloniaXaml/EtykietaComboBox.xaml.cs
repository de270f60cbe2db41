/*
 * Registers one style that assigns a ControlTemplate to controls of exactly type EtykietaComboBox.
 * Populate fills a given Styles object, and Build wraps it for callers that need a new instance.
 * The style, the template setter and the template are each pushed onto the context's parent stack
 * while they are being filled, then popped in reverse. The stack is therefore empty before the
 * name scope is attached, if the root allows it, and completed.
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
        public static unsafe void PopulateEtykietaComboBox(global::System.IServiceProvider rootServiceProvider, global::Avalonia.Styling.Styles _styles) {
            // The context is created with the root service provider and the markup file's resource
            // URI, for use by lookups during building.
            var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(rootServiceProvider, new object[]{ global::CompiledAvaloniaXaml.c.i.Singleton }, "avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Templates/EtykietaComboBox.axaml");
            __context.RootObject = _styles;
            __context.IntermediateRoot = _styles;
            var __parent0 = _styles;
            __context.PushParent(__parent0);
            global::Avalonia.Styling.Style __XamlIlScInstance10079 = new global::Avalonia.Styling.Style();
            global::Avalonia.Styling.Style __XamlIlScInstance10080 = __XamlIlScInstance10079;
            __context.PushParent(__XamlIlScInstance10080);
            // OfType makes the style apply to EtykietaComboBox exactly, not to subclasses.
            __XamlIlScInstance10080.Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaComboBox));
            global::Avalonia.Styling.Setter __templateSetter = new global::Avalonia.Styling.Setter();
            __context.PushParent(__templateSetter);
            __templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            global::Avalonia.Markup.Xaml.Templates.ControlTemplate __template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            __context.PushParent(__template);
            // Only a factory for the template content is stored, so its controls are created when
            // a control applies the template.
            __template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&global::CompiledAvaloniaXaml.c.XamlClosure_3.Build_1), __context);
            __context.PopParent();
            __templateSetter.Value = __template;
            __context.PopParent();
            // Setters
            __XamlIlScInstance10080.Add((global::Avalonia.Styling.SetterBase)__templateSetter);
            __context.PopParent();
            // The style is added to the collection once its setter is in place.
            __parent0.Add(__XamlIlScInstance10079);
            __context.PopParent();
            
            if (__parent0 is global::Avalonia.StyledElement __parent0_StyledElement) {
                global::Avalonia.Controls.NameScope.SetNameScope(__parent0_StyledElement, __context.AvaloniaNameScope);
            }
            // Completing the name scope is the final step, after all elements exist.
            __context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Creates a new Styles, fills it through the populate method and returns it, so each
        /// caller gets its own instance.
        /// </summary>
        public static  global::Avalonia.Styling.Styles BuildEtykietaComboBox(global::System.IServiceProvider rootServiceProvider) {
            var __XamlIlScInstance10083 = new global::Avalonia.Styling.Styles();
            PopulateEtykietaComboBox(rootServiceProvider, __XamlIlScInstance10083);
            return __XamlIlScInstance10083;
        }
    }
}
