/*
 * Reactive holder for a list of GrupaJezykowaContainer items, created empty by the constructor.
 */
using DynamicData.Binding;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using ReactiveUI;

public class LanguageContainer : ReactiveObject
{
    public ObservableCollectionExtended<GrupaJezykowaContainer> GrupaContainer { get; set; }

    public LanguageContainer()
    {
        GrupaContainer = new();
    }
}
