/*
 * Models a dropdown-style input whose Value is chosen from SourceOfValues, a list of strings the
 * user manages. HandleBeforeActivatedCommon replaces that list with a new empty collection and
 * creates the no-op Delete, Left and Right commands plus Clear. HandleActivationCommon then
 * selects the first entry when nothing is selected and builds AddValue and DeleteSelectedValue.
 * Adding or removing an entry sends an information message through MessageClient when one is set.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DynamicData.Binding;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

[DataContract]
 public class InputSelectPropertyViewModel: ActivatableViewModelBase<InputSelectPropertyViewModel>, IInput<string>
{
    private string _value;

    [DataMember]
    public DynamicData.Binding.ObservableCollectionExtended<string> SourceOfValues { get; set; } = new();

    [DataMember]
    public bool IsInLanguageMode 
    {
        get => this._IsInLanguageMode;
        set => this.RaiseAndSetIfChanged(ref _IsInLanguageMode, value);
    }

    private bool _IsInLanguageMode = true;

    [DataMember]
    public string ValueToAdd
    {
        get => _valueToAdd;
        set => this.RaiseAndSetIfChanged(ref _valueToAdd, value);
    }

    [JsonIgnore]
    public ReactiveCommand<string, Unit> AddValue { get; set; }
    [JsonIgnore]
    
    public ReactiveCommand<Unit, Unit> DeleteSelectedValue { get; set; }

    private string _valueToAdd = String.Empty;

    [DataMember]
    public string Value
    {
        get => _value;
        set => this.RaiseAndSetIfChanged(ref _value, value);
    }

    object? IInput.Value
    {
        get => Value;
        set => Value = value?.ToString() ?? string.Empty;
    }

    [IgnoreDataMember]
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

    private string _name = string.Empty;

    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }

    private string _description = string.Empty;

    protected override void HandleBeforeActivatedCommon()
    {
        // A new collection takes the place of the old one, so any entries the list held before
        // this call are no longer in SourceOfValues.
        this.SourceOfValues = new ObservableCollectionExtended<string>();
        
        this.Delete = ReactiveCommand.Create<string>(a =>
        {
            
        });
        this.Left = ReactiveCommand.Create<string>(a =>
        {
            
        });
        this.Right = ReactiveCommand.Create<string>(a =>
        {
            
        });
        // Clear empties both the selection and the whole list of choices.
        this.Clear = ReactiveCommand.Create<string>(a =>
        {
            Value = string.Empty;
            SourceOfValues.Clear();
        });
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // An empty selection with a non-empty list defaults to the first entry. An existing
        // selection is kept even if it is not in the list.
        if(SourceOfValues.Count > 0 && String.IsNullOrEmpty(Value))
            Value = SourceOfValues[0];
        
        // The command takes the new entry as its parameter instead of reading ValueToAdd, and it
        // accepts duplicates and empty strings.
        AddValue = ReactiveCommand.Create<string>(val =>
        {
            SourceOfValues.Add(val);
            ValueToAdd = string.Empty;
            MessageClient?.SendInformation("Dodano",$"Dodano wartość do listy  {val}", EzdSystemType.Ezd3);
            
            // The first value added becomes the selection when nothing is selected yet; later adds
            // leave the selection alone.
            if(String.IsNullOrEmpty(Value))
                Value = val;
        });

        DeleteSelectedValue = ReactiveCommand.Create(() =>
        {
            // Removes only the first entry equal to the selection, and Value itself keeps the
            // removed text.
            SourceOfValues.Remove(Value);
            MessageClient?.SendInformation("Usunięto", $"Usunięto wartość z listy {Value}", EzdSystemType.Ezd3);
        });
    }
    
    public object Clone()
    {
        // MemberwiseClone is shallow, so the copy and the original share one SourceOfValues
        // collection and the same command objects.
        return this.MemberwiseClone() as InputSelectPropertyViewModel;
    }
}
