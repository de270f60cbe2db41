/*
 * Models an integer input that must be picked from the contiguous range Start..End, with
 * SourceOfValues holding the allowed numbers for a selector. While activated, a subscription on
 * Start and End rebuilds that list and pulls Value back into it whenever the bounds change. That
 * subscription and the ClearStartAndStop command are both tied to the activation's disposables.
 * The untyped IInput.Value exchanges the number as text, and it falls back to the first allowed
 * number when the text is not an integer.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

[DataContract]
public class InputRangePropertyViewModel: ActivatableViewModelBase<InputRangePropertyViewModel>, IInput<int>
{
    private int _value;
    
    private int _start;
    
    private int _End;

    private string _name;

    private string _description;

    private bool _IsInLanguageMode = true;
    
    public DynamicData.Binding.ObservableCollectionExtended<int> SourceOfValues { get; set; } = new();
   
    public int Start
    {
        get => _start;
        set => this.RaiseAndSetIfChanged(ref _start, value);
    }

    public int End
    {
        get => _End;
        set => this.RaiseAndSetIfChanged(ref _End, value);
    }
    
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> ClearStartAndStop { get; set; }

    public int Value
    {
        get => _value;
        set => this.RaiseAndSetIfChanged(ref _value, value);
    }

    object? IInput.Value
    {
        // Reading through the interface yields a string, such as "3", even though the typed Value
        // is an int.
        get => Value.ToString();
        set
        {
            // Text such as "7" is stored as 7 even when 7 lies outside SourceOfValues; only the
            // next Start or End change brings it back into the list.
            if (Int32.TryParse(value?.ToString(), out int result))
            {
                this.Value = result;
                return;
            }

            // Non-numeric or null input selects the first allowed number, and FirstOrDefault
            // yields 0 when the list is empty.
            this.Value = SourceOfValues?.FirstOrDefault() ?? 0;
        }
    }

    [JsonIgnore]
    public ReactiveCommand<string, Unit> Delete { get; set; }

    [JsonIgnore]
    public ReactiveCommand<string, Unit> Left { get; set; }

    [JsonIgnore]
    public ReactiveCommand<string, Unit> Right { get; set; }

    [JsonIgnore]
    public ReactiveCommand<string, Unit> Clear { get; set; }
    
    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
        
    [DataMember]
    public bool IsInLanguageMode 
    {
        get => this._IsInLanguageMode;
        set => this.RaiseAndSetIfChanged(ref _IsInLanguageMode, value);
    }

    protected override void HandleBeforeActivatedCommon()
    {
        this.Delete = ReactiveCommand.Create<string>(a =>
        {
            
        });
        this.Left = ReactiveCommand.Create<string>(a =>
        {
            
        });
        this.Right = ReactiveCommand.Create<string>(a =>
        {
            
        });
        this.Clear = ReactiveCommand.Create<string>(a =>
        {
            Start = 0;
            End = 5;
            Value = Start;
        });
        
        // Value starts out equal to Start, which is 0 unless Start was set beforehand.
        this.Value = Start;
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        this.WhenAnyValue(x => x.Start, x => x.End)
            .Subscribe(x =>
            {
                // New bounds are ignored unless End is strictly greater than Start and both are
                // non-negative. A single-value range such as 3..3 therefore leaves the previous
                // list in place.
                if (x.Item2 <= x.Item1 || x.Item1 < 0 || x.Item2 < 0)
                    return;

                // The count is End - Start + 1, so both ends are included: Start 2 and End 5 give
                // 2, 3, 4, 5.
                var list = Enumerable.Range(x.Item1, x.Item2 - x.Item1 + 1).ToList();

                if (list.Any())
                {
                    SourceOfValues.Clear();
                    SourceOfValues.AddRange(list);

                    // If Value was 9 and the new list is 2..5, Value jumps to 2; a Value already
                    // inside the list is kept.
                    if (!SourceOfValues.Contains(this.Value))
                        this.Value = SourceOfValues.FirstOrDefault();
                }
            }).DisposeWith(disposables);

        // Performs the same reset as Clear but takes no parameter. With the subscription active,
        // the new bounds then rebuild the list to 0..5.
        this.ClearStartAndStop = ReactiveCommand.Create(() =>
        {
            this.Start = 0;
            this.End = 5;
            this.Value = Start;
        }).DisposeWith(disposables);
    }
    public object Clone()
    {
        var clone =  this.MemberwiseClone() as InputRangePropertyViewModel;

        // The clone gets its own copy of the values.
        clone.SourceOfValues = new DynamicData.Binding.ObservableCollectionExtended<int>(SourceOfValues);

        return clone;
    }
}
