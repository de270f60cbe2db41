/*
 * Contract for a reactive, validatable view model with a name, a description and an observable
 * collection of language groups that bindings can follow.
 */
using DynamicData.Binding;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using ReactiveUI.Validation.Abstractions;

namespace EdytorSzablonow.ViewModels.Interfaces;

/// <summary>
/// WIDOK ŁĄCZĄCY WIĘCEJ NIZ JEDEN JĘZYK
/// </summary>
public interface IPrintComponentViewModel: IReactiveObject,IValidatableViewModel
{
    string Nazwa { get; set; }
    string Opis { get; set; }

    ObservableCollectionExtended<GrupaJezykowa> Languages { get; set; }
}
