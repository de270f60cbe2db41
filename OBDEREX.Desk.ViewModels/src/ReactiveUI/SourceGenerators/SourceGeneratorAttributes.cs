namespace ReactiveUI.SourceGenerators
{
    /// <summary>
    /// Attribute used to mark bindable derived lists.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class BindableDerivedListAttribute: global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BindableDerivedListAttribute"/> class.
        /// </summary>
        public BindableDerivedListAttribute()
        {
        }
    }
    /// <summary>
    /// Attribute used to mark a class as an IViewFor.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class IViewForAttribute<T>: global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IViewForAttribute{T}"/> class.
        /// </summary>
        public IViewForAttribute()
        {
        }
    }
    /// <summary>
    /// Attribute used to mark a class as an IViewFor.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class IViewForAttribute: global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IViewForAttribute"/> class.
        /// </summary>
        /// <param name="viewModelType">The view model type name.</param>
        public IViewForAttribute(string viewModelType)
        {
        }
    }
    /// <summary>
    /// Attribute used to mark a field or method as an <c>ObservableAsPropertyHelper</c>.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ObservableAsPropertyAttribute: global::System.Attribute
    {
        /// <summary>
        /// Gets the name of the property. If not defined it will default to the spliced field name.
        /// </summary>
        public string? PropertyName { get; init; }

        /// <summary>
        /// Gets the value of the ReadOnly parameter. This controls whether to make the property read only or not.
        /// </summary>
        public bool ReadOnly { get; init; } = true;

        /// <summary>
        /// Gets a valued determining whether the getter and setter uses protected or private.
        /// </summary>
        public bool UseProtected { get; init; } = false;
    }
    /// <summary>
    /// Attribute used to mark a method as a <see cref="ReactiveCommand" />.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed class ReactiveCommandAttribute: global::System.Attribute
    {
        /// <summary>
        /// Gets or sets a value indicating the Name of the Observable, if preset it will make the generator check if the method or field in the observable. to check is valid. If it is overridden by inherited classes then the generator will also take that into account.
        /// </summary>
        public string? CanExecute { get; init; }

        /// <summary>
        /// Gets or sets the Output Scheduler for the Command.
        /// </summary>
        public string? OutputScheduler { get; init; }
    }
    /// <summary>
    /// Attribute used to mark a field as Reactive.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ReactiveAttribute: global::System.Attribute
    {
        /// <summary>
        /// Gets or sets the modifier for the setter.
        /// </summary>
        public AccessModifier SetModifier { get; init; }

        /// <summary>
        /// Gets or sets a value indicating how property inheritance should be handled.
        /// </summary>
        public InheritanceModifier Inheritance { get; init; }

        /// <summary>
        /// Gets or sets a value indicating whether this property should be marked with the required keyword.
        /// </summary>
        public bool UseRequired { get; init; } = false;
    }
}
namespace ReactiveUI.SourceGenerators.WinForms
{
    /// <summary>
    /// Attribute used to mark a class as a control host.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.RoutedControlHostGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class RoutedControlHostAttribute: global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoutedControlHostAttribute"/> class.
        /// </summary>
        /// <param name="baseType">The base type.</param>
        public RoutedControlHostAttribute(string baseType)
        {
        }
    }
    /// <summary>
    /// Attribute used to mark a class as a control host.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ViewModelControlHostAttribute: global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelControlHostAttribute"/> class.
        /// </summary>
        /// <param name="baseType">The base type.</param>
        public ViewModelControlHostAttribute(string baseType)
        {
        }
    }
}
