/*
 * Holds the editable state of a text input field in a print template. It stores a string Value,
 * the position numbers Index, Start and End, a random PlaceHolder, and a list of DynamicValues
 * that the user can extend. Every setter goes through RaiseAndSetIfChanged, so bound views are
 * notified only when a value actually changes. HandleBeforeActivatedCommon builds the Delete,
 * Left, Right and Clear commands, while HandleActivationCommon builds AddValue and seeds the list,
 * so AddValue stays null until activation has run. Clone gives the copy its own DynamicValues
 * list, and all other references stay shared.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.Json.Serialization;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Statics;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

[DataContract]
public class InputPropertyViewModel : ActivatableViewModelBase<InputPropertyViewModel>, IInput<string?>
{
    private PropertyType _type;
    private int _index;
    private int _start;
    private string _value;

    [DataMember]
    public bool IsInLanguageMode
    {
        get => this._IsInLanguageMode;
        set => this.RaiseAndSetIfChanged(ref _IsInLanguageMode, value);
    }

    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }

    [DataMember]
    public PropertyType Type
    {
        get => _type;
        set => this.RaiseAndSetIfChanged(ref _type, value);
    }

    [DataMember]
    public int Index
    {
        get => _index;
        set => this.RaiseAndSetIfChanged(ref _index, value);
    }


    [DataMember]
    public string PlaceHolder
    {
        get => _placeHolder;
        set => this.RaiseAndSetIfChanged(ref _placeHolder, value);
    }

    [DataMember]
    public string DynamicValuesNewValue
    {
        get => _dynamicValuesNewValue;
        set => this.RaiseAndSetIfChanged(ref _dynamicValuesNewValue, value);
    }

    [DataMember]
    public int Start
    {
        get => _start;
        set => this.RaiseAndSetIfChanged(ref _start, value);
    }

    [DataMember]
    public int End
    {
        get => _end;
        set => this.RaiseAndSetIfChanged(ref _end, value);
    }

    [DataMember]
    public string Value
    {
        get => _value;
        set => this.RaiseAndSetIfChanged(ref _value, value);
    }

    object? IInput.Value
    {
        get => Value;
        // The untyped interface view stores any object as its string form, and null becomes an
        // empty string rather than null.
        set => Value = value?.ToString() ?? string.Empty;
    }

    [JsonIgnore] public ReactiveCommand<string, Unit> Delete { get; set; }
    [JsonIgnore] public ReactiveCommand<string, Unit> Left { get; set; }
    [JsonIgnore] public ReactiveCommand<string, Unit> Right { get; set; }
    [JsonIgnore] public ReactiveCommand<string, Unit> Clear { get; set; }

    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    /// <summary>
    /// Each instance gets its own five-character placeholder, taken from the start of a new Guid's
    /// text form.
    /// </summary>
    private string _placeHolder = Guid.NewGuid().ToString().Substring(0, 5);
    private string _dynamicValuesNewValue = string.Empty;
    /// <summary>
    /// End starts at 1 while Start starts at 0; Clear later moves End to 5.
    /// </summary>
    private int _end = 1;

    public DynamicData.Binding.ObservableCollectionExtended<string> DynamicValues { get; set; } = new();

    private bool _IsInLanguageMode = true;
    private string _description = string.Empty;
    [JsonIgnore] public ReactiveCommand<Unit, Unit> AddValue { get; set; }

    protected override void HandleBeforeActivatedCommon()
    {
        // Delete, Left and Right accept a string parameter but do nothing when executed.
        this.Delete = ReactiveCommand.Create<string>(a => { });
        this.Left = ReactiveCommand.Create<string>(a => { });
        this.Right = ReactiveCommand.Create<string>(a => { });

        // Clear resets the range to 0..5 and sets Value to the text of Start, which is "0", not an
        // empty string.
        this.Clear = ReactiveCommand.Create<string>(a =>
        {
            Start = 0;
            End = 5;
            Value = Start.ToString();
        });
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // AddValue is enabled only while the pending text is non-empty, and AddValueExecute
        // empties that text, so the command disables itself after each add.
        IObservable<bool> canAddObservable = this.WhenAnyValue(x => x.DynamicValuesNewValue, x => !string.IsNullOrEmpty(x));
        this.AddValue = ReactiveCommand.Create(AddValueExecute, canAddObservable)
            .DisposeWith(disposables);

        // Activation fills an empty list with the three entries "1", "2" and "3"; existing
        // entries, such as ones the user added, are kept.
        if (DynamicValues.Count == 0)
        {
            DynamicValues.Add("1");
            DynamicValues.Add("2");
            DynamicValues.Add("3");
        }
    }

    /// <summary>
    /// Appends the pending text as it is, with no duplicate check, and then clears it. For example,
    /// adding "4" to the default list gives "1", "2", "3", "4" and leaves the input box empty.
    /// </summary>
    private void AddValueExecute()
    {
        DynamicValues.Add(DynamicValuesNewValue);
        DynamicValuesNewValue = string.Empty;
    }

    private string _name = String.Empty;

    public object Clone()
    {
        // MemberwiseClone copies every field by reference, including the commands. Only
        // DynamicValues is replaced below, so list edits on the copy do not reach the original.
        var clone = this.MemberwiseClone() as InputPropertyViewModel;

        clone.DynamicValues = new DynamicData.Binding.ObservableCollectionExtended<string>();
        foreach (var item in DynamicValues)
            clone.DynamicValues.Add(item);
        return clone;
    }
}
