/*
 * Builds a Styles collection with one style that gives every control of exactly type
 * ElementSzablonuBase a ControlTemplate through its Template property. The populate method fills a
 * Styles object the caller passes in, and the build method creates a new one and hands it over.
 * While the tree is built, a context keeps a stack of parent objects. Every PushParent is matched
 * by a PopParent in reverse order, so the stack is empty again before the name scope is attached
 * and completed.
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
        public static unsafe void PopulateElementSzablonuBase(global::System.IServiceProvider rootServiceProvider, global::Avalonia.Styling.Styles _styles) {
            // The context holds the root service provider and the resource URI of the markup file,
            // which lookups made while building can use.
            var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(rootServiceProvider, new object[]{ global::CompiledAvaloniaXaml.c.g.Singleton }, "avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Templates/ElementSzablonuBase.axaml");
            __context.RootObject = _styles;
            __context.IntermediateRoot = _styles;
            var __parent0 = _styles;
            __context.PushParent(__parent0);
            global::Avalonia.Styling.Style __XamlIlScInstance10069 = new global::Avalonia.Styling.Style();
            global::Avalonia.Styling.Style __XamlIlScInstance10070 = __XamlIlScInstance10069;
            __context.PushParent(__XamlIlScInstance10070);
            // OfType matches the exact type only, so a subclass of ElementSzablonuBase does not
            // get this template from this selector.
            __XamlIlScInstance10070.Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase));
            global::Avalonia.Styling.Setter __templateSetter = new global::Avalonia.Styling.Setter();
            __context.PushParent(__templateSetter);
            __templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            global::Avalonia.Markup.Xaml.Templates.ControlTemplate __template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            __context.PushParent(__template);
            // The template body is not built here. The function pointer is wrapped in a factory,
            // so the control tree inside the template is created only when a control applies the
            // template.
            __template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&global::CompiledAvaloniaXaml.c.XamlClosure_1.Build_1), __context);
            __context.PopParent();
            __templateSetter.Value = __template;
            __context.PopParent();
            // Setters
            __XamlIlScInstance10070.Add((global::Avalonia.Styling.SetterBase)__templateSetter);
            __context.PopParent();
            // The style is added only after its setter is complete, so the collection never holds
            // a partly built style.
            __parent0.Add(__XamlIlScInstance10069);
            __context.PopParent();
            
            if (__parent0 is global::Avalonia.StyledElement __parent0_StyledElement) {
                global::Avalonia.Controls.NameScope.SetNameScope(__parent0_StyledElement, __context.AvaloniaNameScope);
            }
            // Completing the name scope comes last, after every element has been created.
            __context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Each call creates and returns a separate Styles instance, so callers never share one.
        /// </summary>
        public static  global::Avalonia.Styling.Styles BuildElementSzablonuBase(global::System.IServiceProvider rootServiceProvider) {
            var __XamlIlScInstance10073 = new global::Avalonia.Styling.Styles();
            PopulateElementSzablonuBase(rootServiceProvider, __XamlIlScInstance10073);
            return __XamlIlScInstance10073;
        }
    }
}
