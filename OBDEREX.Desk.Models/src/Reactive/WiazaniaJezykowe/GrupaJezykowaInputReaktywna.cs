/*
 * Reactive input models for a language group; each exposes its value as display text and can be
 * linked to one metatag. The base class keeps that link exclusive: assigning a metatag clears the
 * previous one's Powiazany flag, sets the new one's, and switches DisplayContentOfMetatag; the
 * Usun command removes the link. Subclasses add a typed Value whose setter raises notifications
 * for ValueToDisplay around each write. Their constructors or subscriptions decide IsBindable:
 * text inputs from a leading "@", select and range inputs set it true on construction.
 */
using DynamicData.Binding;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Reactive.WiazaniaJezykowe
{
    /// <summary>
    /// The KnownType list names the four derived input models, so data contract serialization can
    /// handle them where the base type is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(InputRangePropertyModelReaktywny))]
    [KnownType(typeof(InputSelectPropertyModelReaktywny))]
    [KnownType(typeof(InputSeparatorPropertyModelReaktywny))]
    [KnownType(typeof(InputTextPropertyModelReaktywny))]
    public class GrupaJezykowaInputReaktywna : ReactiveObject
    {
        bool _isBindable = false;
        public bool IsBindable
        {
            get => _isBindable;
            set => this.RaiseAndSetIfChanged(ref _isBindable, value);
        }
        /// <summary>
        /// The base getter has no backing assignment and returns null; each derived model overrides
        /// it to present its own Value as text.
        /// </summary>
        public virtual string ValueToDisplay { get; }
        bool _displayContentOfMetatag;
        public bool DisplayContentOfMetatag
        {
            get => _displayContentOfMetatag;
            set => this.RaiseAndSetIfChanged(ref _displayContentOfMetatag, value);
        }
        public ReactiveCommand<Unit, MetaTagAtrybutuSzablonuReaktywny> Usun { get; set; }
        public ReactiveCommand<GrupaJezykowaInputReaktywna, Unit> Dowiaz { get; set; }

        MetaTagAtrybutuSzablonuReaktywny _metaTag;
        public MetaTagAtrybutuSzablonuReaktywny MetaTag
        {
            get => _metaTag;
            // The flag updates run before RaiseAndSetIfChanged, so assigning the same metatag
            // again sets its Powiazany flag false and then true, ending true. Assigning null
            // unmarks the previous metatag and hides its content.
            set
            {
                if (value != null)
                {
                    if (_metaTag != null)
                        _metaTag.Powiazany = false;
                    value.Powiazany = true;
                    DisplayContentOfMetatag = true;
                }
                else
                {
                    if (_metaTag != null)
                        _metaTag.Powiazany = false;
                    DisplayContentOfMetatag = false;
                }
                this.RaiseAndSetIfChanged(ref _metaTag, value);
            }
        }

        public GrupaJezykowaInputReaktywna()
        {
            this.Dowiaz = ReactiveCommand.Create<GrupaJezykowaInputReaktywna>((w) =>
            {
            });
            // Execution clears MetaTag through its setter, so the linked metatag is unmarked and
            // its content hidden; the command's result is always null.
            this.Usun = ReactiveCommand.Create<MetaTagAtrybutuSzablonuReaktywny>(() =>
            {
                MetaTagAtrybutuSzablonuReaktywny metaTagAtrybutu = null;
                MetaTag = null;
                return metaTagAtrybutu;
            });
        }
    }
    [DataContract]
    public class InputTextPropertyModelReaktywny : GrupaJezykowaInputReaktywna
    {
        string _Value;
        [DataMember]
        public string Value
        {
            get => _Value;
            set
            {
                // ValueToDisplay has no field of its own and is computed from Value, so these
                // notifications let bindings to the display text refresh. They are raised even
                // when the new value equals the old one.
                this.RaisePropertyChanging(nameof(ValueToDisplay));
                this.RaiseAndSetIfChanged(ref _Value, value);
                this.RaisePropertyChanged(nameof(ValueToDisplay));
            }
        }
        public override string ValueToDisplay => Value;

        string _bindigTag;
        public string BindigTag
        {
            get => _bindigTag;
            set => this.RaiseAndSetIfChanged(ref _bindigTag, value);
        }
        public InputTextPropertyModelReaktywny()
        {
            this.Dowiaz = ReactiveCommand.Create<GrupaJezykowaInputReaktywna>((w) =>
            {
            });
            // The base constructor runs first, so these commands replace the ones it created, with
            // the same behaviour.
            this.Usun = ReactiveCommand.Create<MetaTagAtrybutuSzablonuReaktywny>(() =>
            {
                MetaTagAtrybutuSzablonuReaktywny metaTagAtrybutu = null;
                MetaTag = null;
                return metaTagAtrybutu;
            });
            // Passing true emits the current value at once, so IsBindable is decided at
            // construction, where Value is null and the flag stays false. Example: " @price "
            // trims to "@price", which sets IsBindable true and BindigTag to "@price"; "price"
            // sets IsBindable false but leaves BindigTag holding its previous text.
            this.WhenValueChanged(p => p.Value, true).Subscribe(x =>
            {
                if (!string.IsNullOrEmpty(x) && x.Trim().StartsWith("@"))
                {
                    IsBindable = true;
                    BindigTag = x.Trim();
                }
                else
                {                    
                    IsBindable = false;
                }
            });
        }

    }

    [DataContract]
    public class InputSeparatorPropertyModelReaktywny : GrupaJezykowaInputReaktywna
    {
        bool _isnNewLine;
        [DataMember]
        public bool IsnNewLine
        {
            get => _isnNewLine;
            set => this.RaiseAndSetIfChanged(ref _isnNewLine, value);
        }
        string _Value;
        [DataMember]
        public string Value
        {
            get => _Value;
            set
            {
                this.RaisePropertyChanging(nameof(ValueToDisplay));
                this.RaiseAndSetIfChanged(ref _Value, value);
                this.RaisePropertyChanged(nameof(ValueToDisplay));
            }
        }
        public override string ValueToDisplay => Value;

    }

    [DataContract]
    
    public class InputSelectPropertyModelReaktywny : GrupaJezykowaInputReaktywna
    {
        string _Value;
        string _valueToAdd = string.Empty;
        [DataMember]
        public string ValueToAdd
        {
            get => _valueToAdd;
            set => this.RaiseAndSetIfChanged(ref _valueToAdd, value);
        }
        [DataMember]
        public string Value
        {
            get => _Value;
            set
            {
                this.RaisePropertyChanging(nameof(ValueToDisplay));
                this.RaiseAndSetIfChanged(ref _Value, value);
                this.RaisePropertyChanged(nameof(ValueToDisplay));
            }
        }
        public override string ValueToDisplay => Value;

        [DataMember]
        public DynamicData.Binding.ObservableCollectionExtended<string> SourceOfValues { get; set; } = new DynamicData.Binding.ObservableCollectionExtended<string>();
        public InputSelectPropertyModelReaktywny():base()
        {            
            // Select inputs are made bindable at construction instead of being judged by their
            // value as text inputs are.
            IsBindable = true;
        }
    }

    [DataContract]
    public class InputRangePropertyModelReaktywny : GrupaJezykowaInputReaktywna
    {
        int _Value;
        [DataMember]
        public int Value
        {
            get => _Value;
            set
            {
                this.RaisePropertyChanging(nameof(ValueToDisplay));
                this.RaiseAndSetIfChanged(ref _Value, value);
                this.RaisePropertyChanged(nameof(ValueToDisplay));
            }
        }
        List<int> _sourceOfValues = new();

        [DataMember]
        public List<int> SourceOfValues
        {
            get => _sourceOfValues;
            set => this.RaiseAndSetIfChanged(ref _sourceOfValues, value);
        }
        /// <summary>
        /// Start, End, SourceOfValues and Value are stored independently; nothing in this class
        /// checks that Value falls between Start and End or appears in SourceOfValues.
        /// </summary>
        int _Start;
        [DataMember]
        public int Start
        {
            get => _Start;
            set => this.RaiseAndSetIfChanged(ref _Start, value);
        }

        int _End;
        [DataMember]
        public int End
        {
            get => _End;
            set => this.RaiseAndSetIfChanged(ref _End, value);
        }
        /// <summary>
        /// The integer is converted on each read, e.g. a Value of 5 displays as "5".
        /// </summary>
        public override string ValueToDisplay => Value.ToString(); 
        public InputRangePropertyModelReaktywny()
        {            
            // Range inputs, like select inputs, are marked bindable as soon as they are
            // constructed.
            IsBindable = true;
        }
    }


}
