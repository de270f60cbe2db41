/*
 * Small wrapper types for the template editor: holders that carry a template object, and
 * ValueObject, a text option with change notification used to fill option lists.
 */
using System.Collections.Generic;
using System.Linq;
using DynamicData.Binding;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements
{
    /// <summary>
    /// TemplateObject here hides the object-typed base property rather than overriding it. Each
    /// property has its own storage, so setting one leaves the other unchanged.
    /// </summary>
    public class TemplateElementObject<TElement> : TemplateElementObject
        where TElement : ElementSzablonuViewModel<TElement>
    {
        public TElement TemplateObject { get; set; }
    }


    public abstract class TemplateElementObject : ReactiveObject
    {
        public object TemplateObject { get; set; }
    }

    public class ValueObject : ReactiveObject
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => this.RaiseAndSetIfChanged(ref _value, value);
        }

        public override string ToString()
        {
            return Value;
        }

        public static ObservableCollectionExtended<ValueObject> KonwertujKolekcje(IEnumerable<ValueObject> data)
        {
            var kolekcja = new ObservableCollectionExtended<ValueObject>();
            kolekcja.AddRange(data);
            return kolekcja;
        }
        /// <summary>
        /// Each string is wrapped in a new ValueObject, so every call returns fresh instances even
        /// for the same input.
        /// </summary>
        public static ObservableCollectionExtended<ValueObject> KonwertujKolekcje(IEnumerable<string> data)
        {
            return KonwertujKolekcje(data.Select(x => new ValueObject { Value = x }));
        }
    }
}
