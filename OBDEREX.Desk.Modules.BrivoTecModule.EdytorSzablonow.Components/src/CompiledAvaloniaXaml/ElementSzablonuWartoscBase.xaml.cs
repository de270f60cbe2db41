/*
 * Builds a Styles collection whose single style gives controls of exactly type
 * ElementSzablonuWartoscBase a ControlTemplate through the Template property. The build method
 * creates an empty Styles and passes it to the populate method, which fills it. During building,
 * the style, its setter and the template are pushed onto the context's parent stack and popped in
 * reverse order. This keeps each nested object as the current parent while its contents are set,
 * and leaves the stack empty before the name scope is attached and completed.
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
        public static unsafe void PopulateElementSzablonuWartoscBase(global::System.IServiceProvider rootServiceProvider, global::Avalonia.Styling.Styles _styles) {
            // The context carries the service provider and the URI of the markup resource, which
            // lookups made during building use.
            var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(rootServiceProvider, new object[]{ global::CompiledAvaloniaXaml.c.h.Singleton }, "avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Templates/ElementSzablonuWartoscBase.axaml");
            __context.RootObject = _styles;
            __context.IntermediateRoot = _styles;
            var __parent0 = _styles;
            __context.PushParent(__parent0);
            global::Avalonia.Styling.Style __XamlIlScInstance10074 = new global::Avalonia.Styling.Style();
            global::Avalonia.Styling.Style __XamlIlScInstance10075 = __XamlIlScInstance10074;
            __context.PushParent(__XamlIlScInstance10075);
            // The type selector matches ElementSzablonuWartoscBase itself and not types derived
            // from it.
            __XamlIlScInstance10075.Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuWartoscBase));
            global::Avalonia.Styling.Setter __templateSetter = new global::Avalonia.Styling.Setter();
            __context.PushParent(__templateSetter);
            __templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            global::Avalonia.Markup.Xaml.Templates.ControlTemplate __template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            __context.PushParent(__template);
            // A deferred factory is stored instead of finished controls, so the template's content
            // is built when a control applies the template, not while these styles load.
            __template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&global::CompiledAvaloniaXaml.c.XamlClosure_2.Build_1), __context);
            __context.PopParent();
            __templateSetter.Value = __template;
            __context.PopParent();
            // Setters
            __XamlIlScInstance10075.Add((global::Avalonia.Styling.SetterBase)__templateSetter);
            __context.PopParent();
            // The style enters the collection only after its template setter has been added.
            __parent0.Add(__XamlIlScInstance10074);
            __context.PopParent();
            
            if (__parent0 is global::Avalonia.StyledElement __parent0_StyledElement) {
                global::Avalonia.Controls.NameScope.SetNameScope(__parent0_StyledElement, __context.AvaloniaNameScope);
            }
            // The name scope is completed after the whole tree is in place.
            __context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Returns a new Styles on each call, filled by the populate method above.
        /// </summary>
        public static  global::Avalonia.Styling.Styles BuildElementSzablonuWartoscBase(global::System.IServiceProvider rootServiceProvider) {
            var __XamlIlScInstance10078 = new global::Avalonia.Styling.Styles();
            PopulateElementSzablonuWartoscBase(rootServiceProvider, __XamlIlScInstance10078);
            return __XamlIlScInstance10078;
        }
    }
}
