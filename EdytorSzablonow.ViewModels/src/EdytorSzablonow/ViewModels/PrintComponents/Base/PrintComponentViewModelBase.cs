/*
 * Drives a print component's view model. On activation it maps the stored language groups to input
 * aggregates, turns the first group's inputs into an ordered list of text and list components, and
 * copies the aggregate's prefixes and separator. ObserveComponents then keeps SourceOfTypes, the
 * named subset of Types, up to date. It also rebuilds Code by joining every component's Wartosc
 * whenever the collection or a value changes. CompositeActivate must receive the activation's
 * CompositeDisposable, because the change observer and all validation rules are disposed with it.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using AutoMapper;
using DynamicData;
using DynamicData.Binding;
using EdytorSzablonow.ViewModels.Components;
using EdytorSzablonow.ViewModels.Interfaces;
using EdytorSzablonow.ViewModels.Models;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Extensions;
using Splat;

namespace EdytorSzablonow.ViewModels.PrintComponents.Base;

/// <summary>
/// Wizualizacja komponentu funkcji drukowania. 
/// </summary>
[DataContract]
public abstract class PrintComponentViewModelBase<TModel> : ActivatableViewModelBase<TModel>, IPrintComponentViewModel
    where TModel : IPrintComponentViewModel, IReactiveObject, IValidatableViewModel, new()
{
    #region Pola
    private string _nazwa = string.Empty;
    private string _opis = string.Empty;
    private InputAggregateViewModel _agregat;
    private string _code;

    private string _prefixStart = string.Empty;
    /// <summary>
    /// A comma is the default separator until the aggregate's SeparatorTag is copied in during
    /// activation.
    /// </summary>
    private string _separatorTag = ",";
    private string _prefixStop = string.Empty;
    #endregion

    #region Właściwości
    [DataMember]
    public string Nazwa
    {
        get => _nazwa;
        set => this.RaiseAndSetIfChanged(ref _nazwa, value);
    }

    [DataMember]
    public string Opis
    {
        get => _opis;
        set => this.RaiseAndSetIfChanged(ref _opis, value);
    }

    [DataMember]
    public InputAggregateViewModel Agregat
    {
        get
        {
            return _agregat;
        }
        set
        {
            this.RaiseAndSetIfChanged(ref _agregat, value);
        }
    }

    /// <summary>
    /// Właściowść słuźąca do przechowywania aktulanej wygenerowanej wartości.
    /// Kod budowaniny jest na podstawie wartości ze wszystkich komponentów.
    /// </summary>
    [DataMember]
    public string Code
    {
        get => _code;
        set => this.RaiseAndSetIfChanged(ref _code, value);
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

    /// <summary>
    /// The language groups are the serialized input that activation turns into aggregates and
    /// components.
    /// </summary>
    [DataMember] 
    public DynamicData.Binding.ObservableCollectionExtended<GrupaJezykowa> Languages { get; set; } = new();

    /// <summary>
    /// This member has no DataMember attribute, so it is not serialized and is resolved again after
    /// deserialization.
    /// </summary>
    public IMapper mapper { get; set; }

    [DataMember]
    public DynamicData.Binding.ObservableCollectionExtended<IComponent> Types { get; set; } = new();

    /// <summary>
    /// Holds only the components of Types whose name is not blank.
    /// </summary>
    [DataMember]
    public DynamicData.Binding.ObservableCollectionExtended<IComponent> SourceOfTypes { get; set; } = new();

    /// <summary>
    /// This member is not serialized and is rebuilt from Languages the first time the view model is
    /// activated.
    /// </summary>
    public List<InputAggregateViewModel> Agregaty { get; set; }

    #endregion

    /// <summary>
    /// Konstuktor wymagany do tomapsow.
    /// </summary>
    protected PrintComponentViewModelBase()
    {

    }

    /// <summary>
    /// Must run on every activation. Mapping and component construction happen only once, while the
    /// observers and validation rules are registered again with each new disposables set.
    /// </summary>
    protected void CompositeActivate(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // The mapper is taken from the Splat locator only if none has been injected.
        mapper ??= Locator.Current.GetService<IMapper>();

        // --------------------------------------------------
        // Agregaty są przypisane do grup językowych.
        // Należy sprowadzic grupe językową do domenowego modelu agregatu. Tylko wtedy agregat bedzie przygotowany do użycia w kontrolkach. 

        Agregaty ??= Languages.Select(x => mapper.Map<InputAggregateViewModel>(x)).ToList() ?? new List<InputAggregateViewModel>();
        // Agregat stays null when Languages is empty, and in that case the component construction
        // below is skipped.
        Agregat ??= Agregaty.FirstOrDefault();

        // --------------------------------------------------
        if (Agregaty.Any() && Types.Count == 0)
        {
            // Utworzenie programu komponentów bazujac na właściwościach agregatu.

            Types = new ObservableCollectionExtended<IComponent>();

            // Only the first language group's inputs become components, in their declared order,
            // and that order decides the order of the parts of Code.
            foreach (var input in Languages.FirstOrDefault().Inputs)
            {
                if (input is InputSeparatorPropertyModel separatorInput)
                {
                    // A separator marked as a new line yields Environment.NewLine, otherwise the
                    // aggregate's separator tag.
                    Types.Add(new TextComponentViewModel
                    {
                        Wartosc = separatorInput.IsnNewLine ? Environment.NewLine : Agregat?.SeparatorTag ?? string.Empty,
                        Nazwa = separatorInput.Nazwa,
                        Opis = string.Empty
                    });
                }
                else if (input is InputTextPropertyModel textInput)
                {
                    Types.Add(new TextComponentViewModel
                    {
                        Wartosc = textInput.Value,
                        Nazwa = textInput.Nazwa,
                        Opis = textInput.Description
                    });
                }
                else if (input is InputSelectPropertyModel selectInput)
                {
                    // The value chosen is Value if it is set, otherwise ValueToAdd.
                    var listComponent = new ListComponentViewModel
                    {
                        Wartosc = !string.IsNullOrEmpty(selectInput.Value) ? selectInput.Value : selectInput.ValueToAdd,
                        Nazwa = selectInput.Nazwa,
                        Opis = selectInput.Description,
                        Wartosci = new ObservableCollectionExtended<string>(selectInput.SourceOfValues.Select(x => x.ToString()))
                    };

                    // An empty source list gets ValueToAdd as its only option, so the list is
                    // never left without a choice.
                    if (listComponent.Wartosci.Count == 0)
                    {
                        listComponent.Wartosci.Add(selectInput.ValueToAdd);
                    }

                    if (String.IsNullOrEmpty(listComponent.Wartosc) && listComponent.Wartosci.Count > 0)
                    {
                        listComponent.Wartosc = listComponent.Wartosci?.FirstOrDefault() ?? string.Empty;
                    }

                    // A value missing from the options falls back to the first option. For
                    // example, options A and B with Value C give A.
                    if (!listComponent.Wartosci.Contains(listComponent.Wartosc))
                    {
                        listComponent.Wartosc = listComponent.Wartosci?.FirstOrDefault() ?? string.Empty;
                    }

                    Types.Add(listComponent);
                }
                else if (input is InputRangePropertyModel rangeInput)
                {
                    // The count End minus Start plus 1 makes the range inclusive: Start 1 and End
                    // 5 give 1 to 5. End equal to Start minus 1 gives an empty list, and a smaller
                    // End makes Range throw.
                    List<int> rangeValues = Enumerable.Range(rangeInput.Start, rangeInput.End - rangeInput.Start + 1).ToList();

                    // An out-of-range Value falls back to the first number, for example Value 7 in
                    // 1 to 5 gives 1. An empty range gives 0.
                    Types.Add(new ListComponentViewModel
                    {
                        Wartosc = rangeValues.Contains(rangeInput.Value) ? rangeInput.Value.ToString() : rangeValues.FirstOrDefault().ToString(),
                        Nazwa = rangeInput.Nazwa,
                        Opis = rangeInput.Description,
                        Wartosci = new ObservableCollectionExtended<string>(rangeValues.Select(x => x.ToString()))
                    });
                }
                else
                {
                    // Any input model other than separator, text, select or range stops
                    // activation.
                    throw new Exception("Nieznany typ");
                }
            }
            SourceOfTypes.Clear();
            // Components with a blank name, such as unnamed separators, are left out. Trim
            // requires Nazwa to be non-null.
            SourceOfTypes.AddRange(Types.Where(x => !string.IsNullOrEmpty(x.Nazwa.Trim())));

            // Agregat is non-null here because Agregaty is non-empty and Agregat defaulted to its
            // first element.
            PrefixStart = Agregat.PrefixStart;
            PrefixStop = Agregat.PrefixStop;
            SeparatorTag = Agregat.SeparatorTag;
        }

        // This runs after Types may have been replaced above, so the change observer attaches to
        // the collection that is actually in use.
        ObserveComponents().DisposeWith(disposables);

        // --------------------------------------------------

        // Utworzenie szablonu
        var template = new TemplateBuilder(TemplateBuilderContext.Global);
        template.Build();

        NazwaWalidacja(disposables);
        OpisWalidacja(disposables);
    }

    #region Obserwatori
    /// <summary>
    /// Obserwator listy komponentów.
    /// - Jeżeli kolekcja Types jest zmianiona, zostanie wygeneowana wartość Code
    /// </summary>
    /// <returns></returns>
    public IDisposable ObserveComponents()
    {
        // Ustawienie początkowego zakresu komponentów.
        this.WhenAnyValue(x => x.Types)
            .Where(x => x.Count > 0)
            .Select(x => x.Where(x => !string.IsNullOrEmpty(x.Nazwa.Trim())))
            .Subscribe(x =>
            {
                // Except compares with the components' default equality, so a rebuild happens only
                // when some named component is not already in SourceOfTypes.
                var lista = x.Except(SourceOfTypes)?.ToList() ?? new List<IComponent>();

                if (lista.Any())
                {
                    // SourceOfTypes is refilled from the whole current Types rather than only the
                    // new items, which keeps its order the same as in Types.
                    this.SourceOfTypes.Clear();
                    this.SourceOfTypes.AddRange(this.Types.Where(x => !string.IsNullOrEmpty(x.Nazwa.Trim())));
                }
            });

        // Obserwator zmian w listach komponentów.
        return this.Types.
            ToObservableChangeSet()
            .AutoRefresh(x => x.Wartosc)
            .Throttle(TimeSpan.FromMilliseconds(100))
            .ToCollection()
            .Subscribe(xa =>
            {
                // AutoRefresh makes changes to any component's Wartosc emit as well as additions
                // and removals. Throttle waits for 100 ms without changes before emitting, so
                // quick edits produce a single rebuild.
                Logger.Information("ObserveComponents {Xa}", xa);

                // When Types is empty, Code keeps its previous value instead of being cleared.
                if (xa is { Count: 0 })
                {
                    return;
                }

                // Generowanie wartości cyfrowej na podstawie komponentów.
                var code = string.Empty;
                foreach (IComponent com in Types)
                {
                    // Values are joined with no extra separator, so the components A, then a
                    // comma, then 12 give the Code "A,12". A null component or value adds nothing.
                    code += com?.Wartosc ?? string.Empty;
                }
                Code = code;
            });
    }

    #endregion

    #region Walidacja
    private void OpisWalidacja(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // This emits true whenever Opis is non-empty, and it drives the first rule.
        IObservable<bool> whenAnyValue_Opis = this.WhenAnyValue(x => x.Opis, op => !string.IsNullOrEmpty(op));

        this.ValidationRule(viewModel => viewModel.Opis, whenAnyValue_Opis, "Opis nie powinien być pusty. ").DisposeWith(disposables);
        // Whitespace-only text counts as length 0, so the rule passes only for 3 to 255
        // characters. For example, "ab" fails and "abc" passes.
        this.ValidationRule(viewModel => viewModel.Opis, s =>
         {
             int result = string.IsNullOrWhiteSpace(s) ? 0 : s.Length;
             return result > 2 && result < 256;
         },
            "Opis powinien mieć minimum 2 znami i maksymalnie 256"
        ).DisposeWith(disposables);
    }

    /// <summary>
    /// Walidacja nazwy
    /// </summary>
    /// <param name="disposables"></param>
    protected void NazwaWalidacja(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // Walidacja poprawności nazwy
        this.ValidationRule(viewModel => viewModel.Nazwa, s => !string.IsNullOrWhiteSpace(s), "Nazwa nie powinna być pusta. ").DisposeWith(disposables);
        // The same length check applies here: a Nazwa passes only with 3 to 255 characters, and a
        // blank one counts as 0.
        this.ValidationRule(viewModel => viewModel.Nazwa, s =>
        {
            int result = string.IsNullOrWhiteSpace(s) ? 0 : s.Length;
            return result > 2 && result < 256;
        },
            "Nazwa powinna mieć minimum 2 znami i maksymalnie 256. "
        ).DisposeWith(disposables);
    }
    #endregion
}
