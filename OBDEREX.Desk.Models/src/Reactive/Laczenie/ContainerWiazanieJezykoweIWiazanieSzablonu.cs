/*
 * Pairs a language binding with a template binding and keeps the editable state for combining
 * them: an ordered list of selected language groups, a list of input groups, the chosen metatag,
 * and the metatags available from the template binding. Each language group exposes Dodaj, Up,
 * Down and Usun signals, and each input exposes Dowiaz. The constructor merges these signals from
 * all current and future items and turns them into edits of the collections. Changing
 * WiazanieSzablonu rebuilds MetatagiDoPowiazania from the three-level tree below it.
 */
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using OBDEREX.Desk.Models.Reactive.WiazaniaJezykowe;

namespace OBDEREX.Desk.Models.Reactive.Laczenie
{
    public class ContainerWiazanieJezykoweIWiazanieSzablonu : ReactiveObject
    {

        public WiazanieJezykoweReaktywne Jezyk
        {
            get => _jezyk;
            set => this.RaiseAndSetIfChanged(ref _jezyk, value);
        }
        public WiazaniaReaktywne WiazanieSzablonu
        {
            get => _wiazanieSzablonu;
            set => this.RaiseAndSetIfChanged(ref _wiazanieSzablonu, value);
        }
        public string Podglad
        {
            get => _podglad;
            set => this.RaiseAndSetIfChanged(ref _podglad, value);
        }
        public ObservableCollectionExtended<GrupaJezykowaReaktywne> WybraneGrupyJezykowe { get; set; }
        public MetaTagAtrybutuSzablonuReaktywny MetatagWybrany
        {
            get => _MetatagWybrany;
            set => this.RaiseAndSetIfChanged(ref _MetatagWybrany, value);
        }
        
        public string Render(ObservableCollectionExtended<GrupaJezykowaReaktywne> wybraneGrupyJezykowe)
        {
            return string.Empty;
        }
        public ObservableCollectionExtended<MetaTagAtrybutuSzablonuReaktywny> MetatagiDoPowiazania { get; set; } = [];
        public ObservableCollectionExtended<GrupaJezykowaInputReaktywna> InputsReaktywne { get; set; } = [];
        
        private WiazanieJezykoweReaktywne _jezyk;
        private WiazaniaReaktywne _wiazanieSzablonu;
        private string _podglad;
        private MetaTagAtrybutuSzablonuReaktywny _MetatagWybrany;
        /// <summary>
        /// Every subscription except the metatag flattening is tied to disposables, so disposing
        /// disposables detaches the per-group command handlers; the WhenValueChanged subscription
        /// stays alive for the object's lifetime.
        /// </summary>
        public ContainerWiazanieJezykoweIWiazanieSzablonu(CompositeDisposable disposables)
        {
            
            WybraneGrupyJezykowe = new ObservableCollectionExtended<GrupaJezykowaReaktywne>();
            
            // MergeMany listens to the Dowiaz signal of every item, including items added later,
            // and drops the listener when an item is removed. Each signal assigns the metatag
            // selected at that moment, so changing MetatagWybrany afterwards does not update
            // inputs already bound.
            InputsReaktywne
                .ToObservableChangeSet()
                .MergeMany(x => x.Dowiaz.Select(_ => x))
                .Subscribe(x =>
                {
                    if (x != null)
                        x.MetaTag = MetatagWybrany;
                    
                }).DisposeWith(disposables);
            
            WybraneGrupyJezykowe
                .ToObservableChangeSet()
                .MergeMany(x => x.Dodaj.Select(_ => x))
                .Subscribe(x =>
                {
                    if (x != null)
                    {
                        // The result of ObjectCopier.Clone is appended to the same collection this
                        // pipeline observes, so all four pipelines pick up the new entry's own
                        // Dodaj, Up, Down and Usun signals.
                        WybraneGrupyJezykowe.Add(ObjectCopier.Clone(x));
                    }
                }).DisposeWith(disposables);
            WybraneGrupyJezykowe
                .ToObservableChangeSet()
                .MergeMany(x => x.Up.Select(_ => x))
                .Subscribe(x =>
                {
                    if (x != null)
                    {

                        var i = WybraneGrupyJezykowe.IndexOf(x);
                        // Moves the group one place toward the start; the first entry (index 0)
                        // and a group not in the list (index -1) stay where they are.
                        if (i > 0)
                        {
                            WybraneGrupyJezykowe.Move(i, i - 1);
                        }

                    }

                }).DisposeWith(disposables);
            
            
            WybraneGrupyJezykowe
                .ToObservableChangeSet()
                .MergeMany(x => x.Down.Select(_ => x))
                .Subscribe(x =>
                {
                    if (x != null)
                    {
                        var i = WybraneGrupyJezykowe.IndexOf(x);
                        // Moves the group one place toward the end; with three groups, the one at
                        // index 1 moves to index 2, while the one at index 2 stays put.
                        if (i < WybraneGrupyJezykowe.Count - 1)
                        {
                            WybraneGrupyJezykowe.Move(i, i + 1);
                        }

                    }

                }).DisposeWith(disposables);

            WybraneGrupyJezykowe
                .ToObservableChangeSet()
                .MergeMany(x => x.Usun.Select(_ => x))
                .Subscribe(x =>
                {
                    if (x != null)
                    {
                        // Removing the group also ends the MergeMany subscriptions to its signals.
                        WybraneGrupyJezykowe.Remove(x);
                    }

                }).DisposeWith(disposables);
            
            // WhenValueChanged also emits the current value on subscription, so the list starts
            // empty while WiazanieSzablonu is null.
            this.WhenValueChanged(x => x.WiazanieSzablonu).Select(x =>
            {
                var lista = new List<MetaTagAtrybutuSzablonuReaktywny>();
                if (x != null)
                {
                    // Sets Parent on each node of the three levels so every metatag can reach its
                    // ancestors; only the third-level nodes are collected. For example, two
                    // children with three sub-children each, each holding one metatag, give six
                    // metatags.
                    foreach (var w in x?.PodWiazania)
                    {
                        w.Parent = x;
                        foreach (var a in w.PodWiazania)
                        {
                            a.Parent = w;
                            foreach (var b in a.PodWiazania)
                            {
                                b.Parent = a;
                                lista.Add(b);
                            }
                        }
                    }

                    return x?
                        .PodWiazania
                        .SelectMany(a => a.PodWiazania)
                        .SelectMany(b => b.PodWiazania)
                        .ToList() ?? [];
                }

                return lista;
            }).Subscribe(x =>
            {
                // The list is cleared on every change, so switching to a binding with no metatags,
                // or to null, leaves it empty rather than holding the old binding's metatags.
                MetatagiDoPowiazania.Clear();
                foreach (var y in x)
                {
                    MetatagiDoPowiazania.Add(y);
                }

            });

        }

        /// <summary>
        /// Expects Jezyk and WiazanieSzablonu to be set. Group names are joined with a comma and a
        /// space, so groups A and B appear as "A, B".
        /// </summary>
        public override string ToString()
        {
            var nazwyGrup = WybraneGrupyJezykowe.Select(x => x.Nazwa);
            return $"Jezyk: {Jezyk.Nazwa} Grupa: {WiazanieSzablonu.NazwaWyswietlana} Grupy jezykowe: {string.Join(", ", nazwyGrup)}";
        }
    }
}
