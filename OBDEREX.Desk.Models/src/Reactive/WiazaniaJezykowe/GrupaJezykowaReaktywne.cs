/*
 * Data-contract language group with a name, an icon and a list of reactive input models. The
 * constructor projects InputsReaktywne through DynamicData into the read-only InputsDisplay. Each
 * input becomes a display string chosen by its concrete type, and every change set is also written
 * to the console.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Runtime.Serialization;

using DynamicData;
using DynamicData.Binding;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive.WiazaniaJezykowe;

[DataContract]
public class GrupaJezykowaReaktywne : WiazanieJezykoweReaktywneBase
{
    private string _nazwa = string.Empty;
    private string _ikona = string.Empty;
    private bool _isChecked = false;

    /// <summary>
    /// Has no DataMember attribute, so DataContract serialization does not write it; it stays
    /// UI-only state.
    /// </summary>
    public bool IsChecked
    {
        get => _isChecked;
        set => this.RaiseAndSetIfChanged(ref _isChecked, value);
    }

    [DataMember]
    public string Nazwa
    {
        get => _nazwa;
        set => this.RaiseAndSetIfChanged(ref _nazwa, value);
    }

    [DataMember]
    public string Ikona
    {
        get => _ikona;
        set => this.RaiseAndSetIfChanged(ref _ikona, value);
    }

    /// <summary>
    /// Source of the InputsDisplay pipeline. The subscription is bound to the instance present at
    /// construction, so assigning a new collection through the setter leaves InputsDisplay
    /// following the old one.
    /// </summary>
    [DataMember]
    public ObservableCollectionExtended<GrupaJezykowaInputReaktywna> InputsReaktywne { get; set; } = [];
    

    private ReadOnlyObservableCollection<string>? _inputsDisplay;
    /// <summary>
    /// Filled by Bind in the constructor. Its order and count follow InputsReaktywne.
    /// </summary>
    [DataMember] public ReadOnlyObservableCollection<string>? InputsDisplay => _inputsDisplay;

    public GrupaJezykowaReaktywne()
    {
        InputsReaktywne.ToObservableChangeSet()
            .Transform(x =>
            {
                // Type tests run in order. A range input's Value goes through ToString, the other
                // known inputs return Value as is, and any other type shows as an empty string.
                if (x is InputRangePropertyModelReaktywny rangeInput)
                {
                    return rangeInput.Value.ToString();
                }

                if (x is InputSelectPropertyModelReaktywny selectInput)
                {
                    return selectInput.Value;
                }

                if (x is InputSeparatorPropertyModelReaktywny separatorInput)
                {
                    return separatorInput.Value;
                }

                if (x is InputTextPropertyModelReaktywny textInput)
                {
                    return textInput.Value;
                }

                return string.Empty;
            })
            .Bind(out _inputsDisplay)
            .Subscribe(x =>
            {
                // Logs the projected string of every change in the set.
                foreach (var change in x)
                {
                    Console.WriteLine("->>>"+change.Item.Current);
                }
            });
    }

    public ReactiveCommand<GrupaJezykowaReaktywne, Unit> Dodaj { get; set; } = ReactiveCommand.Create<GrupaJezykowaReaktywne>(_ =>
    {
    });

    public ReactiveCommand<GrupaJezykowaReaktywne, Unit> Usun { get; set; } = ReactiveCommand.Create<GrupaJezykowaReaktywne>(_ =>
    {
    });

    public ReactiveCommand<GrupaJezykowaReaktywne, Unit> Down { get; set; } = ReactiveCommand.Create<GrupaJezykowaReaktywne>(_ =>
    {
    });

    public ReactiveCommand<GrupaJezykowaReaktywne, Unit> Up { get; set; } = ReactiveCommand.Create<GrupaJezykowaReaktywne>(_ =>
    {
    });

    [SuppressMessage("Usage", "ReactiveUI001:Disposable returns observable", Justification = "Reviewed")]
    public ReactiveCommand<GrupaJezykowaReaktywne, Unit> Delete { get; set; } = ReactiveCommand.Create<GrupaJezykowaReaktywne>(_ =>
    {
    });
}
