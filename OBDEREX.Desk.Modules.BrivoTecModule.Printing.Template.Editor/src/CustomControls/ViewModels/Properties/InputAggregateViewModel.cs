/*
 * A view model for one template element whose content is an ordered list of input parts (text,
 * select, range, separator, parameter) plus start and stop prefixes and a separator tag. Renderer
 * walks the parts, expands date and random tags, and writes the result to Example. When
 * LanguageInsert is on, the flow runs the other way: Example text in the ${type=value;prop=val}
 * form is parsed back into parts. Activation wires change streams so that changes to the prefixes,
 * the separator, part values or language mode re-render, and each part's Delete, Left and Right
 * signals edit the list. HandleActivationCommon relies on SourceOfTypes and SelectedFieldType,
 * which HandleBeforeActivatedCommon fills in when they are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Avalonia.Controls;
using DynamicData.Binding;
using DynamicData;
using Material.Icons;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Consts;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Statics;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

/// <summary>
/// Only members marked DataMember are serialized, so IsExpanded, Example, LanguageInsert and
/// FiledTypes are not. The KnownType list names the concrete part types that can sit in
/// SourceOfTypes, which is typed as IInput.
/// </summary>
[DataContract]
[KnownType(typeof(SelectedFieldType))]
[KnownType(typeof(InputPropertyViewModel))]
[KnownType(typeof(InputSelectPropertyViewModel))]
[KnownType(typeof(InputTextPropertyViewModel))]
[KnownType(typeof(InputSeparatorPropertyViewModel))]
[KnownType(typeof(InputRangePropertyViewModel))]
public class InputAggregateViewModel : ActivatableViewModelBase<InputAggregateViewModel>, ICloneable
{
    private string _icon;
    private string _nazwa;
    private string _prefixStart;
    private string _separatorTag;
    private string _prefixStop;
    private bool _isExpanded;
    private string _description;

    /// <summary>
    /// Set to the first entry of FiledTypes before activation if it is still null, so the null!
    /// only covers the time before that.
    /// </summary>
    private SelectedFieldType _selectedFieldType = null!;
    private string _example;
    private bool _languageInsert;
    
    [DataMember]
    public string Icon
    {
        get => _icon;
        set => this.RaiseAndSetIfChanged(ref _icon, value);
    }

    [DataMember]
    public string Nazwa
    {
        get => _nazwa;
        set => this.RaiseAndSetIfChanged(ref _nazwa, value);
    }
    [DataMember]
    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }
    [DataMember]
    public string PrefixStart
    {
        get => _prefixStart;
        set => this.RaiseAndSetIfChanged(ref _prefixStart, value);
    }
    [DataMember]
    public string SeparatorTag
    {
        get => _separatorTag;
        set => this.RaiseAndSetIfChanged(ref _separatorTag, value);
    }
    [DataMember]
    public string PrefixStop
    {
        get => _prefixStop;
        set => this.RaiseAndSetIfChanged(ref _prefixStop, value);
    }
    public bool IsExpanded
    {
        get => _isExpanded;
        set => this.RaiseAndSetIfChanged(ref _isExpanded, value);
    }
    
    [JsonIgnore] 
    public ReactiveCommand<Unit, Unit> ParameterListOfProperties { get; set; } = null!;
    
    [JsonIgnore] 
    public ReactiveCommand<Unit, Unit> Delete { get; set; } = null!;
    
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> TextProperty { get; set; }
    
    /// <summary>
    /// Order matters here: Renderer emits parts in this order, and the Left and Right handlers
    /// reorder the list in place.
    /// </summary>
    [DataMember] 
    public ObservableCollectionExtended<IInput> SourceOfTypes { get; set; }= null!;
    
    /// <summary>
    /// Not serialized, so every instance starts with this fixed list. HandleActivationCommon uses
    /// it to swap SelectedFieldType for the matching entry.
    /// </summary>
    public ObservableCollectionExtended<SelectedFieldType> FiledTypes { get; set; } =
    [
        new() { Nazwa = FieldTypes.BarCode, Icon = MaterialIconKind.BarcodeScan },
        new() { Nazwa = FieldTypes.QrCode, Icon = MaterialIconKind.BarcodeScan },
        new() { Nazwa = FieldTypes.Line, Icon = MaterialIconKind.ApplicationBraces },
        new() { Nazwa = FieldTypes.Rectangle, Icon = MaterialIconKind.ApplicationBraces },
        new() { Nazwa = FieldTypes.TextField, Icon = MaterialIconKind.FormatFont },
        new() { Nazwa = FieldTypes.ZplFont, Icon = MaterialIconKind.FormatFont },
        new() { Nazwa = FieldTypes.Coordinates, Icon = MaterialIconKind.ApplicationBraces },
    ];
    
    [DataMember]
    public SelectedFieldType SelectedFieldType
    {
        get => _selectedFieldType;
        set => this.RaiseAndSetIfChanged(ref _selectedFieldType, value);
    }
    
    public string Example
    {
        get => _example;
        set => this.RaiseAndSetIfChanged(ref _example, value);
    }
    
    [JsonIgnore] 
    public ReactiveCommand<string,Unit> ChangeIcon { get; set; } = null!;
    
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> AddSeparator { get; set; } = null!;
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> SelectProperty { get; set; } = null!;
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> RangeProperty { get; set; } = null!;
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> CodeView { get; set; } = null!;
    [JsonIgnore]
    public ReactiveCommand<Unit, Unit> Copy { get; set; } = null!;
    /// <summary>
    /// When true, Example holds hand-written tag code that is parsed into parts, and Renderer stops
    /// overwriting Example. When false, Example is rebuilt from the parts.
    /// </summary>
    public bool LanguageInsert
    {
        get => _languageInsert;
        set => this.RaiseAndSetIfChanged(ref _languageInsert, value);
    }

    /// <summary>
    /// The parts and field types are kept: the element's view unloads whenever another tab is
    /// chosen, and the next activation works on the same element.
    /// </summary>
    protected override void HandleDeactivation()
    {
        base.HandleDeactivation();
    }

    /// <summary>
    /// The ??= assignments keep collections and a selected type that came from deserialization or
    /// Clone, and only fill gaps. The three commands are recreated on each call.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        SourceOfTypes ??= [];
        Delete = ReactiveCommand.Create(() =>
        {
            //Potrzebne do UI
        });
        SelectedFieldType ??= FiledTypes?.FirstOrDefault()!;
        ChangeIcon = ReactiveCommand.Create<string>((ico) =>
        {
            Icon = ico;
        });
        Copy = ReactiveCommand.Create(() =>
        {
        });
    }
    /// <summary>
    /// These tags are expanded in prefixes and part values. Each is matched only in its all-lower
    /// or all-upper form, so ${Year} stays as written.
    /// </summary>
    static readonly string TagNewLine = "${NL}";
    static readonly string TagYear = "${year}";
    static readonly string TagMonth = "${month}";
    static readonly string TagDay = "${day}";
    static readonly string TagRandom = "${random}";
    static readonly string TagRandomT = "${randomt}";

    /// <summary>
    /// Each Replace swaps every occurrence of one form for a single value, so two ${random} in the
    /// same text get the same digit, while ${random} and ${RANDOM} draw separately. The upper bound
    /// of GetInt32 is exclusive: ${random} yields 0 to 9 and ${randomt} yields 10000 to 99998.
    /// ${random} is not found inside ${randomt} because the closing brace is part of the tag. Date
    /// parts come from local time without padding, so month 3 gives "3".
    /// </summary>
    private string CustomTagsParser(string text)
    {
        StringBuilder sb = new(text);
        sb.Replace(TagNewLine.ToUpper(), Environment.NewLine);
        sb.Replace(TagNewLine.ToLower(), Environment.NewLine);
        sb.Replace(TagYear.ToLower(), DateTime.Now.Year.ToString());
        sb.Replace(TagYear.ToUpper(), DateTime.Now.Year.ToString());
        sb.Replace(TagMonth.ToLower(), DateTime.Now.Month.ToString());
        sb.Replace(TagMonth.ToUpper(), DateTime.Now.Month.ToString());
        sb.Replace(TagDay.ToLower(), DateTime.Now.Day.ToString());
        sb.Replace(TagDay.ToUpper(), DateTime.Now.Day.ToString());
         sb.Replace(TagRandom.ToLower(),
            RandomNumberGenerator.GetInt32(0, 10).ToString());
        sb.Replace(TagRandom.ToUpper(),
            RandomNumberGenerator.GetInt32(0, 10).ToString());
        sb.Replace(TagRandomT.ToLower(),
            RandomNumberGenerator.GetInt32(10000, 99999).ToString());
        sb.Replace(TagRandomT.ToUpper(),
            RandomNumberGenerator.GetInt32(10000, 99999).ToString());
        return sb.ToString();
    }


/// <summary>
/// Builds the output as PrefixStart, then each part, then PrefixStop. The prefixes are dropped as
/// soon as any part is not in language mode. Example: with prefixes "A" and "B", parts text "x", a
/// non-newline separator and text "${day}", SeparatorTag "-" and all parts in language mode, day 7
/// gives "Ax-7B".
/// </summary>
public void Renderer(string prefixStart, string prefixStop)
{
    if (SourceOfTypes != null && SourceOfTypes.Any(x => !x.IsInLanguageMode))
    {
        prefixStart = string.Empty;
        prefixStop = string.Empty;
    }

    StringBuilder sb = new StringBuilder();
    sb.Append(CustomTagsParser(prefixStart));

    foreach (var item in SourceOfTypes)
    {
        // A separator part contributes either a line break or the aggregate's SeparatorTag; its
        // own Value is not used here.
        if (item is InputSeparatorPropertyViewModel separator)
        {
            if (separator.IsnNewLine)
            {
                sb.Append(Environment.NewLine);
                continue;
            }
            else
            {
                sb.Append(SeparatorTag);
                continue;
            }
        }

        // A null value renders as an empty string.
        sb.Append(CustomTagsParser(item.Value?.ToString() ?? string.Empty));
    }

    sb.Append(CustomTagsParser(prefixStop));
    // While LanguageInsert is on, Example holds the code being edited and the parse pipeline reads
    // it, so it is left alone.
    if (!LanguageInsert)
    {
        Example = sb.ToString();
    }
}




    /// <summary>
    /// Turns tag code into parts and returns them together with the text that was parsed and the
    /// raw tag list. Each tag is ${type}, ${type=value} or ${type=value;prop=val}. The pattern
    /// allows at most one property, so a tag with two is not matched at all, and values cannot
    /// contain } or ;. Example: "${Select=A,B;Default=B}" gives type Select, value "A,B" and
    /// property Default=B. Any exception is logged and reported, and the parts built up to that
    /// point are still returned.
    /// </summary>
    private Tuple<List<IInput>, string, List<TypeValue>> Parse(string rawLines)
    {
        var inputs = new List<IInput>();
        string cleanLines = rawLines;
        List<TypeValue> typeValues = [];

        try
        {
            // Empty input falls back to the last code that parsed into at least one tag.
            if (string.IsNullOrEmpty(cleanLines))
            {
                cleanLines = BackupOfExampleRawCode ?? string.Empty;
            }

            var pattern = @"\${(?<type>\w+)(?:=(?<value>[^};]+))?(?:;(?<propName>\w+)=(?<propValue>[^};]+))?}";

            foreach (Match match in System.Text.RegularExpressions.Regex.Matches(cleanLines, pattern))
            {
                var typeValue = new TypeValue
                {
                    Type = match.Groups["type"].Value,
                    Value = match.Groups["value"].Value,
                };

                var propNames = match.Groups["propName"].Captures;
                var propValues = match.Groups["propValue"].Captures;

                for (int i = 0; i < propNames.Count; i++)
                {
                    typeValue.Properties[propNames[i].Value] = propValues[i].Value;
                }

                typeValues.Add(typeValue);
            }

            // PF and PR set the aggregate's prefixes directly instead of adding parts. SP makes a
            // separator that carries the current SeparatorTag.
            foreach (var item in typeValues)
            {
                if (item.Type == "NL")
                {
                    inputs.Add(new InputSeparatorPropertyViewModel() { IsnNewLine = true });
                }
                else if (item.Type == "PF")
                {
                    PrefixStop = item.Value;
                }
                else if (item.Type == "PR")
                {
                    PrefixStart = item.Value;
                }
                else if (item.Type == "SP")
                {
                    inputs.Add(new InputSeparatorPropertyViewModel() { Value = SeparatorTag, IsnNewLine = false });
                }
                else if (item.Type == "String")
                {
                    var inputText = new InputTextPropertyViewModel() { Value = item.Value };

                    if (item.Properties.TryGetValue("Name", out var name))
                        inputText.Name = name;

                    inputs.Add(inputText);
                }
                else if (item.Type == "Range")
                {
                    // Values that are not integers are skipped. If none remain, First throws and
                    // the catch ends parsing with the parts built so far.
                    List<string> inputSelect = item?.Value?.Split(',')?.ToList() ?? [];
                    InputRangePropertyViewModel inputrange = new InputRangePropertyViewModel() { Value = 1, Start = 1, End = 8 };
                    var parsedValues = inputSelect
                        ?.Where(x => int.TryParse(x, out _))
                        .Select(int.Parse)
                        .ToList() ?? [];
                    // Start and End are the first and last listed numbers, not the min and max:
                    // "5,1" gives Start 5 and End 1.
                    inputrange.Start = parsedValues.First();
                    inputrange.End = parsedValues.Last();
                    inputrange.Value = inputrange.Start;
                    if (item?.Properties.TryGetValue("Name", out var name) == true)
                        inputrange.Name = name;
                    // Default must be one of the listed numbers, not just inside the range:
                    // "${Range=1,5;Default=3}" keeps Value at 1.
                    if (item?.Properties.TryGetValue("Default", out var defaultValue) == true &&
                        int.TryParse(defaultValue, out var dv) && parsedValues.Contains(dv))
                    {
                        inputrange.Value = dv;
                    }
                    else if (parsedValues.Any())
                    {
                        inputrange.Value = parsedValues.First();
                    }
                    inputs.Add(inputrange);

                }
                else if (item.Type == "Select")
                {
                    List<string> inputSelect = item?.Value?.Split(',')?.ToList() ?? [];
                    InputSelectPropertyViewModel select = new InputSelectPropertyViewModel();
                    inputSelect.ForEach(x =>
                    {
                        select.SourceOfValues.Add(x);
                    });

                    if (item?.Properties.TryGetValue("Name", out var name) == true)
                        select.Name = name;
                    // A Default that is not among the listed options is ignored, and the first
                    // option is selected.
                    if (item?.Properties.TryGetValue("Default", out var defaultValue) == true &&
                        inputSelect.Contains(defaultValue))
                        select.Value = defaultValue;
                    else if (inputSelect.Any())
                        select.Value = inputSelect.First();

                    inputs.Add(select);
                }
                else
                {
                    // Any other type aborts the rest of the loop through the catch below.
                    throw new Exception($"Nieznany typ {item.Type}");
                }




            }

        }
        catch (Exception e)
        {
            Logger?.Error(e, "Parse error");
            MessageClient?.SendError("Parse error", e.Message, EzdSystemType.Eod);
        }

        return Tuple.Create(inputs, cleanLines, typeValues);
    }

    /// <summary>
    /// Holds the last text that yielded tags; Parse uses it when given empty input.
    /// </summary>
    public string BackupOfExampleRawCode { get => _backupOfExampleRawCode; set => this.RaiseAndSetIfChanged(ref _backupOfExampleRawCode, value); }
    private string _backupOfExampleRawCode;

    /// <summary>
    /// Sets up the reactive links for this activation; the subscriptions added to disposables end
    /// with it.
    /// </summary>
    protected override void HandleActivationCommon(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // Parses only while LanguageInsert is on and Example looks like tag code. Throttle waits
        // for 200 ms without edits so typing does not trigger a reparse on each key, and ObserveOn
        // moves Parse and the collection edits onto the UI thread.
        this.WhenAnyValue(x => x.Example, y => y.LanguageInsert)
            .Where(x => !string.IsNullOrEmpty(x.Item1) && 
                        x.Item1.Contains("{") && 
                        x.Item1.Contains("}") && 
                        x.Item1.Contains("$") &&
                        x.Item2)
            .Select(x => x.Item1)
            .Where(x => x.Length > 0)
            .Throttle(TimeSpan.FromMilliseconds(200)) // Opóźnienie 200ms
            .ObserveOn(RxApp.MainThreadScheduler)
            .Select(Parse) // Użyj Select, aby uzyskać wynik Parse
            .Subscribe(t =>
            {
                try
                {
                    // Clear the current inputs
                    this.SourceOfTypes?.Clear();
                    // The list is cleared first, so a parse that yields no parts leaves it empty
                    // rather than keeping the old parts.
                    var inputs = t.Item1;
                    var rawLines = t.Item2;
                    var types = t.Item3;
                    // Add new inputs based on the parsed result
                    if (!inputs.Any())
                        return;
                    if (types.Any())
                    {
                        BackupOfExampleRawCode = rawLines;
                    }
                    SourceOfTypes.AddRange(inputs); // Add inputs to SourceOfTypes
                }
                catch (Exception ex)
                {
                    // Handle any unexpected errors here
                    Logger?.Error(ex, "Parse error");
                    MessageClient?.SendError("Parse error", ex.Message, EzdSystemType.Eod);
                }
            }).DisposeWith(disposables);

        // Copies the field type's icon into Icon whenever it changes on the instance held at this
        // point.
        this.SelectedFieldType!.WhenAnyValue(x => x.Icon)
            .Where(x => true)
            .Subscribe(x =>
            {
                Icon = x.ToString();
            })
            .DisposeWith(disposables);
        // Replaces SelectedFieldType with the FiledTypes entry that has the same Icon and Nazwa,
        // so it refers to an item of that list. If nothing matches, it becomes null.
        SelectedFieldType = FiledTypes.FirstOrDefault(x => x.Icon == this.SelectedFieldType?.Icon && x.Nazwa == this.SelectedFieldType?.Nazwa);
        // MergeMany subscribes to each part's Delete signal as the part is added and drops that
        // subscription when the part leaves the list.
        SourceOfTypes.ToObservableChangeSet()
            .MergeMany(x => x.Delete.Select(_ => x))
            .Subscribe(x =>
            {
                SourceOfTypes!.Remove(x);
                Logger!.Debug("Delete");
            })
            .DisposeWith(disposables);

        // Moving the first part left or the last part right does nothing.
        SourceOfTypes.ToObservableChangeSet()
            .MergeMany(x => x.Left.Select(_ => x))
            .Subscribe(x =>
            {
                var index = SourceOfTypes.IndexOf(x);
                if (index > 0)
                    SourceOfTypes.Move(index, index - 1);
                Logger!.Debug("Left");
            })
            .DisposeWith(disposables);
        SourceOfTypes.ToObservableChangeSet()
            .MergeMany(x => x.Right.Select(_ => x))
            .Subscribe(x =>
            {
                var index = SourceOfTypes.IndexOf(x);
                if (index < SourceOfTypes.Count - 1)
                    SourceOfTypes.Move(index, index + 1);
                Logger!.Debug("Right");
            })
            .DisposeWith(disposables);

        // Re-renders when either prefix or the separator tag changes. WhenAnyValue also fires once
        // on subscription, so Example is rendered at activation.
        this.WhenAnyValue(x => x.PrefixStart, x => x.PrefixStop, x => x.SeparatorTag)
            .Subscribe(x =>
            {
                Renderer(x.Item1, x.Item2);
            });
        // Switching language mode off rebuilds Example from the parts, replacing any hand-written
        // code.
        this.WhenAnyValue(x => x.LanguageInsert)
            .Where(x => x.Equals(false))
            .Subscribe(x =>
            {
                Renderer(PrefixStart, PrefixStop);
            });
        // AutoRefresh re-emits when a part's Value changes, so edits inside a part re-render, as
        // do adds, removes and moves.
        SourceOfTypes.ToObservableChangeSet()
            .AutoRefresh(x => x.Value)
            .Subscribe(x =>
            {
                Renderer(PrefixStart, PrefixStop);
            })
            .DisposeWith(disposables);
        // A part entering or leaving language mode changes whether the prefixes are written, so
        // that change re-renders too.
        SourceOfTypes.ToObservableChangeSet()
            .AutoRefresh(x => x.IsInLanguageMode)
            .Subscribe(x =>
            {
                Renderer(PrefixStart, PrefixStop);
            })
            .DisposeWith(disposables);
        ParameterListOfProperties = ReactiveCommand.Create(() =>
        {
           SourceOfTypes.Add(new InputPropertyViewModel()
           {
                Type = PropertyType.ParametersWithDynamicValues
                
           });
           
        });
        // Opens a separate window showing the current Example text.
        CodeView = ReactiveCommand.Create(() =>
        {

            var codeView = new ZplView
            {
                ViewModel = { ZplCode = Example },
            };
            codeView.Show();
        });
        TextProperty = ReactiveCommand.Create(() =>
        {
            SourceOfTypes.Add(new InputTextPropertyViewModel());
        });

        SelectProperty = ReactiveCommand.Create(() =>
        {
            SourceOfTypes.Add(new InputSelectPropertyViewModel());
        });
        AddSeparator = ReactiveCommand.Create(() =>
        {
            // The "," is stored on the part, but Renderer writes SeparatorTag for any non-newline
            // separator.
            SourceOfTypes.Add(new InputSeparatorPropertyViewModel() { Value = "," });
        });
        RangeProperty = ReactiveCommand.Create(() =>
        {
            // Uses the same starting values as Parse does before it applies the tag's own numbers.
            SourceOfTypes.Add(new InputRangePropertyViewModel() { Value = 1, Start = 1, End = 8 });
        });
        RangeProperty.ThrownExceptions
            .Subscribe(x =>
            {
                Logger!.Error(x, "RangeProperty");
                MessageClient?.SendError(x.Message, EzdSystemType.Eod);
            }).DisposeWith(disposables);
    }

    public override string ToString()
    {
        return $"{Nazwa} {PrefixStart} {PrefixStop} {SeparatorTag} {SourceOfTypes.Count}";
    }

    /// <summary>
    /// MemberwiseClone copies every field by reference, including the commands and the selected
    /// field type. Both collections are then rebuilt from per-item clones, so editing the copy's
    /// parts or field types does not touch the original. SelectedFieldType still points to an entry
    /// of the original's FiledTypes until the copy's activation reselects it by Icon and Nazwa.
    /// </summary>
    public object Clone()
    {
        var item = MemberwiseClone() as InputAggregateViewModel;
        item!.SourceOfTypes = [];
        foreach(var e in SourceOfTypes)
            item.SourceOfTypes.Add(e.Clone() as IInput);
        item.FiledTypes = [];
        foreach (var e in FiledTypes)
            item.FiledTypes.Add(e.Clone() as SelectedFieldType);
        return item;
    }
}
