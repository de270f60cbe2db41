/*
 * Models a free-text input whose Value may contain tokens offered by the AutoComplete list, which
 * starts with six @-delimited entries. Name, Description, Value and the language-mode flag notify
 * bound views through RaiseAndSetIfChanged, and only IsInLanguageMode and Value carry DataMember.
 * HandleBeforeActivatedCommon creates four commands, of which only Clear has an effect. Clone
 * gives each copy a separate AutoComplete list.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Statics;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DynamicData.Binding;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties
{
    [DataContract]
    public class InputTextPropertyViewModel : ActivatableViewModelBase<InputTextPropertyViewModel>, IInput<string>
    {
        /// <summary>
        /// Each instance gets its own list with the same six tokens in this order, so additions to
        /// one instance's list do not show in another's.
        /// </summary>
        public DynamicData.Binding.ObservableCollectionExtended<string> AutoComplete { get; set; }= new(new List<string>
        {
            "@NumerRPW@", "@KodKreskowy@", "@NazwaInstytucji@", "@NazwaNadawcy@","@DataRejestracji@","@DataWplywu@"
        });

        [DataMember]
        public bool IsInLanguageMode
        {
            get => this._IsInLanguageMode;
            set => this.RaiseAndSetIfChanged(ref _IsInLanguageMode, value);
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
            // Null written through the interface becomes an empty string.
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

        public string Description
        {
            get => _description;
            set => this.RaiseAndSetIfChanged(ref _description, value);
        }

        private bool _IsInLanguageMode = true;
        private string _name = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// Value has no initializer, so it stays null until set, unlike the other string fields.
        /// </summary>
        private string _value;
        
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
            // Clear resets only the text and keeps the AutoComplete entries.
            this.Clear = ReactiveCommand.Create<string>(a =>
            {
                this.Value = string.Empty;
            });
        }
        
        public object Clone()
        {
            var clone = this.MemberwiseClone() as InputTextPropertyViewModel;
            // The copy gets a fresh list holding the current entries, including any added after
            // construction, while the commands remain shared.
            clone.AutoComplete = new DynamicData.Binding.ObservableCollectionExtended<string>(this.AutoComplete);
            return clone;
        }
    }
}
