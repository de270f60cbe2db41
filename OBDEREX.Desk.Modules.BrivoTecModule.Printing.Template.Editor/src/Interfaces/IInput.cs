/*
 * Contract for editable template inputs: a named, change-notifying, cloneable value plus Delete,
 * Left, Right and Clear commands. The JsonDerivedType lists let System.Text.Json round-trip the
 * five listed view model types through the interface by a type discriminator.
 */
using System.ComponentModel;
using System.Reactive;
using System.Text.Json.Serialization;

using ReactiveUI;

using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces
{
    /// <summary>
    /// The Interface for using to serialize the JSON.
    /// </summary>
    [JsonDerivedType(typeof(InputPropertyViewModel), "IInput.InputPropertyViewModel")]

    [JsonDerivedType(typeof(InputRangePropertyViewModel), "IInput.InputRangePropertyViewModel")]

    [JsonDerivedType(typeof(InputSelectPropertyViewModel), "IInput.InputSelectPropertyViewModel")]

    [JsonDerivedType(typeof(InputSeparatorPropertyViewModel), "IInput.InputSeparatorPropertyViewModel")]

    [JsonDerivedType(typeof(InputTextPropertyViewModel), "IInput.InputTextPropertyViewModel")]

    public interface IInput : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Typed as object so inputs with different value types share one contract;
        /// IInput&lt;TType&gt; narrows it.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Commands are left out of JSON, so deserialized inputs get them only from their
        /// constructors or a later assignment.
        /// </summary>
        [JsonIgnore]
        ReactiveUI.ReactiveCommand<string, System.Reactive.Unit> Delete { get; set; }

        [JsonIgnore]
        ReactiveUI.ReactiveCommand<string, System.Reactive.Unit> Left { get; set; }

        [JsonIgnore]
        ReactiveUI.ReactiveCommand<string, System.Reactive.Unit> Right { get; set; }

        [JsonIgnore]
        ReactiveUI.ReactiveCommand<string, System.Reactive.Unit> Clear { get; set; }

        string Name { get; set; }

        bool IsInLanguageMode { get; set; }
    }

    /// <summary>
    /// Polymorphism attributes apply only to the type that carries them, so the generic interface
    /// repeats the same list.
    /// </summary>
    [JsonDerivedType(typeof(InputPropertyViewModel), "IInput.InputPropertyViewModel")]

    [JsonDerivedType(typeof(InputRangePropertyViewModel), "IInput.InputRangePropertyViewModel")]

    [JsonDerivedType(typeof(InputSelectPropertyViewModel), "IInput.InputSelectPropertyViewModel")]

    [JsonDerivedType(typeof(InputSeparatorPropertyViewModel), "IInput.InputSeparatorPropertyViewModel")]

    [JsonDerivedType(typeof(InputTextPropertyViewModel), "IInput.InputTextPropertyViewModel")]

    public interface IInput<TType> : IInput
    {
        new TType Value { get; set; }
    }
}
