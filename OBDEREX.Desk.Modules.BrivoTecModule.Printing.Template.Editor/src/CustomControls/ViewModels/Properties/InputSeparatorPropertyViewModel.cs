/*
 * Models a separator element of a template, with a string Value and an IsnNewLine flag, both of
 * which are data members. The Delete, Left, Right and Clear commands are created in
 * HandleBeforeActivatedCommon and do nothing when run, and the class has no activation-time logic.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

[DataContract]
public class InputSeparatorPropertyViewModel : ActivatableViewModelBase<InputSeparatorPropertyViewModel>, IInput<string>
{
    private bool _IsInLanguageMode = true;

    private bool _isnNewLine;

    [DataMember]
    public bool IsInLanguageMode
    {
        get => this._IsInLanguageMode;
        set => this.RaiseAndSetIfChanged(ref _IsInLanguageMode, value);
    }

    [DataMember]
    public bool IsnNewLine
    {
        get => _isnNewLine;
        set
        {
            // This call passes _value as both the target and the new value, so it changes nothing
            // and raises nothing. The notification for the flag comes from the next line.
            this.RaiseAndSetIfChanged(ref _value, _value);
            this.RaiseAndSetIfChanged(ref _isnNewLine, value);
        }
    }

    private string _value = "";

    [DataMember]
    public string Value
    {
        get => _value;
        set => this.RaiseAndSetIfChanged(ref _value, value);
    }

    object? IInput.Value
    {
        get => Value;
        // Null input is stored as an empty string, matching the field's empty default.
        set => Value = value?.ToString() ?? string.Empty;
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

    private string _name = string.Empty;

    public string Description
    {
        get => _description;
        set => this.RaiseAndSetIfChanged(ref _description, value);
    }

    private string _description = string.Empty;

    protected override void HandleBeforeActivatedCommon()
    {
        this.Delete = ReactiveCommand.Create<string>(a => { });
        this.Left = ReactiveCommand.Create<string>(a => { });
        this.Right = ReactiveCommand.Create<string>(a => { });
        // Unlike the other inputs, Clear here leaves Value untouched.
        this.Clear = ReactiveCommand.Create<string>(a => { });
    }



    public object Clone()
    {
        // The copy is shallow: its string and bool fields are independent, but the commands are
        // shared with the original.
        return this.MemberwiseClone() as InputSeparatorPropertyViewModel;
    }
}
