// Stand-in for ReactiveUI.Validation (not served by the registry): property rules on a view model,
// collected in a validation context; only the members the program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Components;
using ReactiveUI.Validation.Contexts;
using ReactiveUI.Validation.Helpers;

namespace ReactiveUI.Validation.Abstractions
{
    /// <summary>A view model that holds a validation context.</summary>
    public interface IValidatableViewModel
    {
        ValidationContext ValidationContext { get; }
    }
}

namespace ReactiveUI.Validation.Components
{
    /// <summary>One rule: whether it holds now, and its message when it does not.</summary>
    public interface IValidationComponent
    {
        bool IsValid { get; }

        string Message { get; }

        string PropertyName { get; }

        IObservable<bool> ValidationStatusChange { get; }
    }

    public sealed class RuleComponent : IValidationComponent, IDisposable
    {
        private readonly BehaviorSubject<bool> _status;
        private readonly IDisposable _subscription;
        private readonly Func<bool, string> _message;

        public RuleComponent(string propertyName, IObservable<bool> isValid, Func<bool, string> message)
        {
            PropertyName = propertyName;
            _message = message;
            _status = new BehaviorSubject<bool>(true);
            _subscription = isValid.Subscribe(_status.OnNext);
        }

        public bool IsValid => _status.Value;

        public string Message => IsValid ? string.Empty : _message(false);

        public string PropertyName { get; }

        public IObservable<bool> ValidationStatusChange => _status.DistinctUntilChanged();

        public void Dispose() => _subscription.Dispose();
    }
}

namespace ReactiveUI.Validation.Contexts
{
    /// <summary>The rules of one view model; valid while every rule holds.</summary>
    public class ValidationContext : ReactiveObject, IDisposable
    {
        private readonly List<IValidationComponent> _components = new();
        private readonly CompositeDisposable _disposables = new();
        private readonly BehaviorSubject<bool> _valid = new(true);

        public IObservable<bool> Valid => _valid.DistinctUntilChanged();

        public bool IsValid => _components.All(x => x.IsValid);

        public IReadOnlyList<IValidationComponent> Validations => _components;

        /// <summary>
        /// Text yields the failing rules' messages as plain strings, read afresh each time it is
        /// enumerated. In ReactiveUI.Validation, ValidationContext.Text is an IValidationText.
        /// </summary>
        public IEnumerable<string> Text => _components.Where(x => !x.IsValid).Select(x => x.Message);

        public void Add(IValidationComponent component)
        {
            _components.Add(component);
            if (component is IDisposable d) _disposables.Add(d);
            _disposables.Add(component.ValidationStatusChange.Subscribe(_ => Update()));
        }

        /// <summary>Drops a rule (its helper was disposed); the context is re-evaluated without it.</summary>
        public void Remove(IValidationComponent component)
        {
            if (_components.Remove(component))
                Update();
        }

        private void Update()
        {
            _valid.OnNext(IsValid);
            this.RaisePropertyChanged(nameof(IsValid));
            this.RaisePropertyChanged(nameof(Text));
        }

        public void Dispose() => _disposables.Dispose();
    }
}

namespace ReactiveUI.Validation.Helpers
{
    /// <summary>Handle of an added rule.</summary>
    public class ValidationHelper : ReactiveObject, IDisposable
    {
        private readonly IValidationComponent _component;
        private readonly ValidationContext _context;

        public ValidationHelper(IValidationComponent component, ValidationContext context = null)
        {
            _component = component;
            _context = context;
        }

        public bool IsValid => _component.IsValid;

        public string Message => _component.Message;

        public IObservable<bool> ValidationChanged => _component.ValidationStatusChange;

        public void Dispose()
        {
            (_component as IDisposable)?.Dispose();
            _context?.Remove(_component);
        }
    }

    /// <summary>A view model base class that holds its own validation context.</summary>
    public abstract class ReactiveValidationObject : ReactiveObject, IValidatableViewModel
    {
        public ValidationContext ValidationContext { get; } = new();
    }
}

namespace ReactiveUI.Validation.Extensions
{
    public static class ValidatableViewModelExtensions
    {
        /// <summary>Adds a rule that <paramref name="isPropertyValid"/> holds for the property's value.</summary>
        public static ValidationHelper ValidationRule<TViewModel, TProperty>(this TViewModel viewModel,
            Expression<Func<TViewModel, TProperty>> property, Func<TProperty, bool> isPropertyValid, string message)
            where TViewModel : IReactiveObject, IValidatableViewModel =>
            viewModel.ValidationRule(property, isPropertyValid, _ => message);

        public static ValidationHelper ValidationRule<TViewModel, TProperty>(this TViewModel viewModel,
            Expression<Func<TViewModel, TProperty>> property, Func<TProperty, bool> isPropertyValid, Func<TProperty, string> message)
            where TViewModel : IReactiveObject, IValidatableViewModel
        {
            var name = (property.Body as MemberExpression)?.Member.Name ?? string.Empty;
            TProperty last = default;
            var status = viewModel.WhenAnyValue(property).Select(v => { last = v; return isPropertyValid(v); });
            return Add(viewModel, new RuleComponent(name, status, _ => message(last)));
        }

        /// <summary>Adds a rule that follows an observable of the property's validity.</summary>
        public static ValidationHelper ValidationRule<TViewModel, TProperty>(this TViewModel viewModel,
            Expression<Func<TViewModel, TProperty>> property, IObservable<bool> isValid, string message)
            where TViewModel : IReactiveObject, IValidatableViewModel =>
            Add(viewModel, new RuleComponent((property.Body as MemberExpression)?.Member.Name ?? string.Empty, isValid, _ => message));

        /// <summary>Adds a rule on the whole view model.</summary>
        public static ValidationHelper ValidationRule<TViewModel>(this TViewModel viewModel, IObservable<bool> isValid, string message)
            where TViewModel : IReactiveObject, IValidatableViewModel =>
            Add(viewModel, new RuleComponent(string.Empty, isValid, _ => message));

        public static IObservable<bool> IsValid<TViewModel>(this TViewModel viewModel) where TViewModel : IValidatableViewModel =>
            viewModel.ValidationContext.Valid;

        private static ValidationHelper Add(IValidatableViewModel viewModel, IValidationComponent component)
        {
            viewModel.ValidationContext.Add(component);
            return new ValidationHelper(component, viewModel.ValidationContext);
        }
    }

    public static class ViewForExtensions
    {
        /// <summary>Shows the messages of the rules on one view-model property in a view property (empty while they hold).</summary>
        public static IDisposable BindValidation<TView, TViewModel, TViewModelProperty, TViewProperty>(this TView view,
            TViewModel viewModel, Expression<Func<TViewModel, TViewModelProperty>> viewModelProperty,
            Expression<Func<TView, TViewProperty>> viewProperty)
            where TView : class, IViewFor<TViewModel>
            where TViewModel : class, IReactiveObject, IValidatableViewModel
        {
            var name = (viewModelProperty.Body as MemberExpression)?.Member.Name ?? string.Empty;
            return Bind(view, viewModel, viewProperty, c => c.PropertyName == name);
        }

        /// <summary>Shows the messages of every rule of the view model in a view property.</summary>
        public static IDisposable BindValidation<TView, TViewModel, TViewProperty>(this TView view,
            TViewModel viewModel, Expression<Func<TView, TViewProperty>> viewProperty)
            where TView : class, IViewFor<TViewModel>
            where TViewModel : class, IReactiveObject, IValidatableViewModel =>
            Bind(view, viewModel, viewProperty, _ => true);

        private static IDisposable Bind<TView, TViewModel, TViewProperty>(TView view, TViewModel viewModel,
            Expression<Func<TView, TViewProperty>> viewProperty, Func<IValidationComponent, bool> which)
            where TView : class, IViewFor<TViewModel>
            where TViewModel : class, IReactiveObject, IValidatableViewModel
        {
            if (viewModel is null)
                return Disposable.Empty;
            var context = viewModel.ValidationContext;
            return context.Changed.Select(_ => Unit.Default).StartWith(Unit.Default)
                .Select(_ => string.Join(" ", context.Validations.ToList().Where(c => which(c) && !c.IsValid).Select(c => c.Message)))
                .DistinctUntilChanged()
                .Select(text => (TViewProperty)(object)text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(view, viewProperty);
        }
    }
}
