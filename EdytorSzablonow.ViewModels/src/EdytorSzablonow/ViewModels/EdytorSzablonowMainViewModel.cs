/*
 * Drives a template editor for printer label code. The user picks a language and a template type,
 * then builds an ordered list of BarCodeViewModel elements, and their code fragments are joined
 * into Code. Code can be previewed once it forms a ^XA…^XZ block, and it is saved as a JSON
 * description plus a raw .txt file. HandleActivationCommon creates the collections, builds the
 * commands and wires reactive pipelines: the templates folder and the selected language drive a
 * disk scan, language groups add elements, element edits recompute Code, and MessageBus messages
 * move, delete, clear or copy elements. UpdatedSzablon holds the template being edited; loading
 * fills it, name and type edits rewrite its paths, and saving writes it and reloads it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Transactions;
using Avalonia.Controls;
using DynamicData;
using DynamicData.Binding;
using EdytorSzablonow.ViewModels.Components;
using EdytorSzablonow.ViewModels.Interfaces;
using EdytorSzablonow.ViewModels.Extensions;
using EdytorSzablonow.ViewModels.Models;
using EdytorSzablonow.ViewModels.PrintComponents;
using EdytorSzablonow.ViewModels.PrintComponents.Base;
using OBDEREX.Desk.Common;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using QUADARIO.Module.Common;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Extensions;
using QUADARIO.Module.Common.Helpers;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using ReactiveUI.Validation.Extensions;
using ReactiveUI.Validation.Helpers;
using Splat;
using System.Reactive.Threading.Tasks;
using System.Text.RegularExpressions;

namespace EdytorSzablonow.ViewModels
{
    /// <summary>
    /// Everything is set up per activation: collections and commands are recreated in
    /// HandleActivationCommon, so they stay null until the first activation and must not be touched
    /// earlier.
    /// </summary>
    public class EdytorSzablonowMainViewModel : ActivatableAndRoutableViewModelBase<EdytorSzablonowMainViewModel>
    {
        #region Value

        private bool _isOpenPane;
        /// <summary>
        /// Currently chosen template type; it is used both to build file names and to gate saving.
        /// </summary>
        private TypSzablonu? _wybranyTypSzablonu;
        private IMetaTagDataBase? _database;
        private bool _isValid;
        private string? _contentReplacementResolutes;
        private string _wybraneElemenyKomponentuNazwa = string.Empty;
        private BarCodeViewModel? _selectedElement;
        private ILanguagesProvider? _languageProvider;
        private WiazaniaJezykowe? _selectedLanguage;
        /// <summary>
        /// Holds the name typed for the template being edited; the validation rules and the save
        /// command's can-execute check are all built on this value.
        /// </summary>
        private string _nazwaZaznaczonegoSzablonu = null!;
        private LanguageContainer? _languageContainer;
        private string? _sciezka;
        private string? _wczytanySzablon;
        private bool _czySzablonWczytany;
        private string? _wybranaNazwaSzablonu;
        /// <summary>
        /// Entry picked in the disk list; WczytajSzablonHandler reads the files it points to.
        /// </summary>
        private SzablonZDysku? _selectedSzablonZDysku;
        /// <summary>
        /// Working copy that saving writes to disk. It is set to null when the language changes or
        /// a load fails, and saving is refused while it is null.
        /// </summary>
        private SzablonZDysku? _updatedSzablon;
        private BarCodeViewModel? _wybranyKomponent;
        private string? _code;

        /// <summary>
        /// Upper bound on template name length, also applied to file names without extension during
        /// the folder scan.
        /// </summary>
        private const int MaksymalnaLiczbaZnakow = 100;
        /// <summary>
        /// Folder paths longer than this are not scanned.
        /// </summary>
        private const int MaksymalnaDlugoscSciezki = 256;
        private const string Json = ".json";
        private const string Txt = ".txt";
        /// <summary>
        /// Separates the language, type and name parts of a template file name, for example
        /// ZPL@T1@Moja etykieta.json splits into three parts.
        /// </summary>
        private const string RozdzielnikNazwyPliku = "@";

        /// <summary>
        /// Characters rejected in template names by the save command: the platform's invalid file
        /// name characters plus the listed punctuation, so a name such as "Moja etykieta." cannot
        /// be saved.
        /// </summary>
        private static readonly char[] InvalidChars =
            Path.GetInvalidFileNameChars().Concat(":;,.!?".ToCharArray()).ToArray();

        /// <summary>
        /// Per element type name, how many elements of that type have been created; UtworzElement
        /// uses it to number new elements. HandleDeactivation does not clear it, so numbering
        /// continues across activations.
        /// </summary>
        public Dictionary<string, int> CoutOfTypesByName { get; set; } = new Dictionary<string, int>();

        #endregion
        #region Properties

        public bool IsOpenPane
        {
            get => _isOpenPane;
            // Only the visual card subscription changes this, toggling it off and on to reopen the
            // pane for another element.
            private set => this.RaiseAndSetIfChanged(ref _isOpenPane, value);
        }
        /// <summary>
        /// Sub-components of the element whose settings card is open, filled from that element's
        /// SourceOfTypes.
        /// </summary>
        public ObservableCollectionExtended<IComponent> WybraneElemenyKomponentu { get; set; } = new ObservableCollectionExtended<IComponent>();
        public int Type { get; set; }
        public string WybraneElemenyKomponentuNazwa
        {
            get => _wybraneElemenyKomponentuNazwa;
            set => this.RaiseAndSetIfChanged(ref _wybraneElemenyKomponentuNazwa, value);
        }
        public TypSzablonu? WybranyTypSzablonu
        {
            get => _wybranyTypSzablonu;
            set => this.RaiseAndSetIfChanged(ref _wybranyTypSzablonu, value);
        }
        /// <summary>
        /// Resolved from the Splat locator on first use and cached afterwards; it may be null if no
        /// service is registered.
        /// </summary>
        private IMetaTagDataBase? Database => _database ??= Locator.Current.GetService<IMetaTagDataBase>();
        //Check just for debug 
        public bool IsValid
        {
            get => _isValid;
            set => this.RaiseAndSetIfChanged(ref _isValid, value);
        }
        public string? ContentReplacementResolutes
        {
            get => _contentReplacementResolutes;
            set => this.RaiseAndSetIfChanged(ref _contentReplacementResolutes, value);
        }
        public BarCodeViewModel? SelectedElement
        {
            get => _selectedElement;
            set => this.RaiseAndSetIfChanged(ref _selectedElement, value);
        }
        public ILanguagesProvider? LanguageProvider
        {
            // Resolved lazily from the Splat locator unless a provider was assigned first; the
            // language pipeline throws LanguageProviderNotSetException when this is still null.
            get => _languageProvider ??= Locator.Current.GetService<ILanguagesProvider>();
            set => _languageProvider = value;
        }
        public WiazaniaJezykowe? SelectedLanguage
        {
            get => _selectedLanguage;
            set => this.RaiseAndSetIfChanged(ref _selectedLanguage, value);
        }
        public string NazwaZaznaczonegoSzablonu
        {
            get => _nazwaZaznaczonegoSzablonu;
            set => this.RaiseAndSetIfChanged(ref _nazwaZaznaczonegoSzablonu, value);
        }
        public LanguageContainer? LanguageContainer
        {
            get => _languageContainer;
            private set => this.RaiseAndSetIfChanged(ref _languageContainer, value);
        }
        public string? Sciezka
        {
            get => _sciezka;
            set => this.RaiseAndSetIfChanged(ref _sciezka, value);
        }
        public string? WczytanySzablon
        {
            get => _wczytanySzablon;
            // CzySzablonWczytany is derived here, so it is true exactly when a non-empty
            // description has been assigned.
            set
            {
                CzySzablonWczytany = !string.IsNullOrEmpty(value);
                this.RaiseAndSetIfChanged(ref _wczytanySzablon, value);
            }
        }
        public bool CzySzablonWczytany
        {
            get => _czySzablonWczytany;
            set => this.RaiseAndSetIfChanged(ref _czySzablonWczytany, value);
        }
        public string? WybranaNazwaSzablonu
        {
            get => _wybranaNazwaSzablonu;
            set => this.RaiseAndSetIfChanged(ref _wybranaNazwaSzablonu, value);
        }
        public SzablonZDysku? SelectedSzablonZDysku
        {
            get => _selectedSzablonZDysku;
            set => this.RaiseAndSetIfChanged(ref _selectedSzablonZDysku, value);
        }
        public SzablonZDysku? UpdatedSzablon
        {
            get => _updatedSzablon;
            set => this.RaiseAndSetIfChanged(ref _updatedSzablon, value);
        }
        public BarCodeViewModel? WybranyKomponent
        {
            get => _wybranyKomponent;
            set => this.RaiseAndSetIfChanged(ref _wybranyKomponent, value);
        }
        public string? Code
        {
            get => _code;
            set => this.RaiseAndSetIfChanged(ref _code, value);
        }
        
        
        public ObservableCollectionExtended<BarCodeViewModel> Elementy { get; set; } = null!;
        public ObservableCollectionExtended<SzablonZDysku> SzablonyNaDysku { get; set; } = null!;
        public ObservableCollectionExtended<WiazaniaJezykowe> Languages { get; set; } = null!;

        public ObservableCollectionExtended<TypSzablonu> TypySzablonow { get; set; } = null!;

        /// <summary>
        /// Handled by the view; raised after an element is copied so the appended copy comes into
        /// view.
        /// </summary>
        public Interaction<Unit, Unit> ScrollToBottom { get; set; } = new();

        public ReactiveCommand<Unit, Unit> WczytajSzablon { get; set; } = null!;
        public ReactiveCommand<Unit, Unit> ZapiszSzablon { get; set; } = null!;
        public ReactiveCommand<Unit, Unit> NowySzablon { get; set; } = null!;
        public ReactiveCommand<Unit, Unit> Podglad { get; set; } = null!;

        //komponenty
        public ReactiveCommand<GrupaJezykowa, Unit> UtworzObiekt { get; set; } = null!;
        #endregion
        /// <summary>
        /// Empties the collections so the next activation starts from a clean list;
        /// HandleActivationCommon then replaces them with new instances anyway.
        /// </summary>
        protected override void HandleDeactivation()
        {
            base.HandleDeactivation();
            Elementy.Clear();
            TypySzablonow.Clear();
            SzablonyNaDysku.Clear();
            Languages.Clear();
            WybraneElemenyKomponentu.Clear();
        }
        
        [ExcludeFromCodeCoverage]
        protected override void HandleActivationInDebug(CompositeDisposable disposables)
        {
            // Debug activation adds a sample "ZPL" language with one group so the editor has
            // something to show.
            base.HandleActivationInDebug(disposables);

            Languages.Add(new WiazaniaJezykowe()
            {
                Ilosc = 1,
                Nazwa = "ZPL",
                GrupyJezykowe = [new GrupaJezykowa { Nazwa = "Polski" }]
            });
        }

        /// <summary>
        /// Order matters here: the collections must exist before any pipeline that reads them is
        /// wired, and WhenAnyValue emits current values at subscription time, so each pipeline
        /// fires once immediately with the state set up above it.
        /// </summary>
        protected override void HandleActivationCommon(CompositeDisposable disposables)
        {
            base.HandleActivationCommon(disposables);
            Elementy = new ObservableCollectionExtended<BarCodeViewModel>();
            TypySzablonow = new ObservableCollectionExtended<TypSzablonu>();
            SzablonyNaDysku = new ObservableCollectionExtended<SzablonZDysku>();
            Languages = new ObservableCollectionExtended<WiazaniaJezykowe>();
            // An empty language object is placed here so the property is non-null until the real
            // list arrives and the first entry replaces it.
            SelectedLanguage = new WiazaniaJezykowe();
            UpdatedSzablon = new();
            TworzenieNowegoSzablonu(disposables);

            // Loading has no can-execute condition; WczytajSzablonHandler itself does nothing when
            // no entry with an existing raw file is selected.
            WczytajSzablon = ReactiveCommand.Create(WczytajSzablonHandler);

            // Fetches languages only while the list is null or empty. The list was just replaced
            // with an empty one, so this fires once at activation. A missing provider throws, and
            // an empty or null result from the provider is dropped.
            this.WhenAnyValue(x => x.Languages)
                .Where(
                    x => x is null ||
                         x.Any() is false)
                .Select(x => LanguageProvider?.ReturnLanguagesWiazania() ?? throw new LanguageProviderNotSetException())
                .Where(
                    x => x is not null &&
                         x.Any())
                .SubscribeOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    Languages.Clear();
                    Languages.AddRange(x);
                    // Selecting the first language triggers ReagujNaZmianeWyboruJezyka and the
                    // folder scan.
                    SelectedLanguage = Languages?.FirstOrDefault();
                })
                .DisposeWith(disposables);

            ZapisywanieSzablonu();
            ReagujNaZmianeNazwyITypuSzablonu(disposables);
            ReagujNaZmianeWyboruJezyka(disposables);
            ObslugaSciezkiDoSzablonow(disposables);
            NazwaSzablonuValidation(disposables);
            TypSzablonuOrazValidation(disposables);
            ZaladujDostepneSzablony(disposables);
            CommandTworzeniaObiektowListyElementow();
            // Mirrors the overall validation state into IsValid; ValidationContext may be null, in
            // which case nothing is subscribed.
            ValidationContext?.Valid
                .Subscribe(x => { IsValid = x; })
                .DisposeWith(disposables);
            ReagujNaZmianeWKodzieZrodlowym(disposables);

            PodgladanieSzablonu(disposables);
            //obsługa wizualnej karty
            Elementy
                .ToObservableChangeSet()
                .Where(x => x is not null)
                .Where(x => x.Any())
                .MergeMany(x => x.Ustawienia.Select(_ => x))
                .Subscribe(x =>
                {
                    // The pane is closed first and reopened last, so the view sees a change even
                    // when it was already open for another element.
                    IsOpenPane = false;
                    WybraneElemenyKomponentu.Clear();
                    WybraneElemenyKomponentu.AddRange(x.SourceOfTypes!);
                    WybraneElemenyKomponentuNazwa = x.Nazwa;
                    WybranyKomponent = x;
                    IsOpenPane = true;
                })
                .DisposeWith(disposables);

            SubscribeMessageBus(disposables);
        }

        /// <summary>
        /// Rebuilds SzablonyNaDysku from the files in Sciezka that belong to the selected language.
        /// It runs whenever the path or the language changes, and only for an existing folder whose
        /// path is no longer than 256 characters.
        /// </summary>
        private void ZaladujDostepneSzablony(CompositeDisposable disposables)
        {
            //bedzie zaladowane 2 razy id przy zmianach w list view i combo box
            this.WhenAnyValue(x => x.Sciezka, y => y.SelectedLanguage)
                .Where(
                    x =>
                        !string.IsNullOrEmpty(x.Item1) && x.Item1.Length <= MaksymalnaDlugoscSciezki &&
                        x.Item2 is not null && Directory.Exists(x.Item1))
                .Select(x => Directory.GetFiles(
                    path: x.Item1!,
                    searchPattern: $"{x.Item2!.Nazwa}@*{Json}",
                    enumerationOptions: new EnumerationOptions()
                    {
                        RecurseSubdirectories = true,
                        MatchCasing = MatchCasing.CaseInsensitive,
                        MatchType = MatchType.Simple
                    }) ?? Array.Empty<string>())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    var languages = Languages.Select(x => x.Nazwa).ToArray();
                    var szablonyTypes = TypySzablonow.Select(hr => hr.Key).ToArray();
                    // Clearing the list also clears the element list and Code, so no previously
                    // loaded template survives a rescan even when no files match.
                    SzablonyNaDysku.Clear();
                    Elementy.Clear();
                    Code = string.Empty;
                    // A file is kept only when its name without extension is shorter than 100
                    // characters and splits on "@" into a language name from Languages, a known
                    // type key and a last part of at least two space-separated words. For example,
                    // ZPL@T1@Moja etykieta.json qualifies when "ZPL" and "T1" are known. These
                    // checks use exact string equality.
                    foreach (var (item, filename) in x.Select(item => (item, Path.GetFileNameWithoutExtension(item)))
                                 .Where(t => t.Item2.Length < MaksymalnaLiczbaZnakow))
                    {
                        var szablon = filename.Split(RozdzielnikNazwyPliku);
                        // The raw code file sits beside the JSON file with the same base name:
                        // …/ZPL@T1@Moja etykieta.json pairs with …/ZPL@T1@Moja etykieta.txt.
                        var raw = item.EndsWith(Json, StringComparison.OrdinalIgnoreCase) ? item[..^Json.Length] : item;
                        if (szablon.Last().Trim().Split(" ").Length >= 2 &&
                            languages.Contains(szablon[0]) &&
                            szablonyTypes.Contains(szablon[1])
                           )
                            SzablonyNaDysku.Add(new SzablonZDysku
                            {
                                NazwaSzablonu = szablon.Last(),
                                Sciezka = item,
                                SciezkaRawSzablon = $"{raw}{Txt}",
                                TypSzablonu = szablon[1],
                                Zapisany = true
                            });
                    }

                    if (SzablonyNaDysku.Any())
                    {
                        // The description of the loaded template is reset, and the first entry is
                        // preselected; nothing is loaded from disk until WczytajSzablon runs.
                        WczytanySzablon = string.Empty;
                        SelectedSzablonZDysku = SzablonyNaDysku.FirstOrDefault();
                    }
                })
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Keeps UpdatedSzablon's name, type and target paths in step with the edited name and the
        /// chosen type.
        /// </summary>
        private void ReagujNaZmianeNazwyITypuSzablonu(CompositeDisposable disposables)
        {
            //po zmianie nazwy szablonu + zwloka aktualizujemy szablon
            //odswiezy sciezke i nazwe pliku
            this.WhenAnyValue(x => x.NazwaZaznaczonegoSzablonu, y => y.WybranyTypSzablonu)
                .Where(x => !string.IsNullOrEmpty(x.Item1) && x.Item2 is not null && UpdatedSzablon is not null)
                .Throttle(TimeSpan.FromMilliseconds(200))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    if (UpdatedSzablon is not null)
                    {
                        UpdatedSzablon.NazwaSzablonu = x.Item1;
                        UpdatedSzablon.TypSzablonu = x.Item2!.Key;
                        // With language "ZPL", type key "T1" and name "Moja etykieta", the files
                        // become Sciezka/ZPL@T1@Moja etykieta.json and Sciezka/ZPL@T1@Moja
                        // etykieta.txt.
                        var filename = $"{SelectedLanguage!.Nazwa}@{x.Item2.Key}@{x.Item1}";
                        UpdatedSzablon.Sciezka = PathsProvider.PathCombine(Sciezka, filename + Json);
                        UpdatedSzablon.SciezkaRawSzablon = PathsProvider.PathCombine(Sciezka, filename + Txt);
                    }
                });
        }

        /// <summary>
        /// On each language change, wraps every language group of that language in a
        /// GrupaJezykowaContainer and listens to the containers' UtworzObiekt so that a group can
        /// add new elements.
        /// </summary>
        private void ReagujNaZmianeWyboruJezyka(CompositeDisposable disposables)
        {
            // Holds the subscription for the current language's groups; it is cleared on every
            // change so that groups of a previously selected language stop adding elements.
            var groupSubscriptions = new List<IDisposable>();
            this.WhenAnyValue(x => x.SelectedLanguage)
                .Where(x => x is not null)
                .Select(x => x!.GrupyJezykowe.Select(s => new GrupaJezykowaContainer() { GrupaJezykowa = s, Nazwa = s.Nazwa })
                    .ToList())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    SubscriptionHelper.ClearSubscriptions(groupSubscriptions);
                    Code = string.Empty;
                    // Dropping UpdatedSzablon means nothing can be saved until a template is
                    // loaded or created for the new language.
                    UpdatedSzablon = null;
                    // The container is created once and then reused; only its group list is
                    // replaced.
                    LanguageContainer ??= new LanguageContainer();
                    LanguageContainer.GrupaContainer.Clear();
                    LanguageContainer.GrupaContainer.AddRange(x);
                    // Every UtworzObiekt emission from a group creates one element named after
                    // that group.
                    var disposable = LanguageContainer.GrupaContainer
                        .ToObservableChangeSet()
                        .MergeMany(x => x.UtworzObiekt.Select(_ => x))
                        .Subscribe(t =>
                        {
                            UtworzElement<BarCodeViewModel>(t.Nazwa, t);
                            Logger.Debug("Add obiekt {X}", t);
                        }).DisposeWith(disposables);
                    SubscriptionHelper.RegisterSubscription(groupSubscriptions, disposable);
                })
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Any add, remove or move in Elementy, or any change to an element's Code, recomputes the
        /// combined Code after a 100 ms pause. A burst of edits therefore produces only one
        /// recomputation.
        /// </summary>
        private void ReagujNaZmianeWKodzieZrodlowym(CompositeDisposable disposables)
        {
            Elementy.ToObservableChangeSet()
                .AutoRefresh(x => x.Code)
                .Throttle(TimeSpan.FromMilliseconds(100))
                .Select(AgregateCode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => { Code = x; }
                )
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Creates one element of the given type and numbers its display name per type. The first
        /// element of type "Kod" becomes "Kod (1)"; if the stored count is 2, the next one becomes
        /// "Kod (3)" and the count becomes 3. The work and its success and failure texts are handed
        /// to TaskExecutionHelper.ExecuteWithMessage.
        /// </summary>
        private Task UtworzElement<TElementViewModel>(string nazwaTypu, GrupaJezykowaContainer grupaJezykowaContainer)
            where TElementViewModel : BarCodeViewModel, new() =>
            TaskExecutionHelper.ExecuteWithMessage(() =>
                {
                    var nazwa = nazwaTypu;
                    if (CoutOfTypesByName.TryGetValue(nazwaTypu, out var i))
                    {
                        nazwa += $" ({i + 1})";
                        CoutOfTypesByName[nazwaTypu] = i + 1;
                    }
                    else
                    {
                        nazwa += " (1)";
                        CoutOfTypesByName.Add(nazwaTypu, 1);
                    }

                    // Nazwa keeps the bare type name, and NameOfOption carries the numbered label.
                    var element = new TElementViewModel
                    {
                        Nazwa = nazwaTypu,
                        NameOfOption = nazwa,
                    };
                    // The element records the language group that created it.
                    if (Languages is not null)
                        element.Languages.Add(grupaJezykowaContainer.GrupaJezykowa);

                    DodajElement(element);
                },
                MessageClient, "Dodano nowe pole typu " + nazwaTypu,
                "Niepowodzenie dodawania pola typu " + nazwaTypu,
                "Edytor szablonów");

        /// <summary>
        /// The single place where created elements enter the list; a null element is logged,
        /// reported and ends in ArgumentNullException.
        /// </summary>
        private void DodajElement(BarCodeViewModel? element)
        {
            if (element is not null)
            {
                Elementy.Add(element);
            }
            else
            {
                Logger.Error("Niepowodzenie dodawania elementu do szablonu. Element był nieobecny.");
                MessageClient?.SendError("Niepowodzenie dodawania elementu do szablonu. Element był nieobecny.");
                throw new ArgumentNullException(nameof(element));
            }
        }

        /// <summary>
        /// Builds the final code from the current list rather than from the change set. It uses the
        /// first distinct non-empty PrefixStart, then every element's Code in list order, then the
        /// first distinct non-empty PrefixStop. For elements with PrefixStart "^XA" and codes "A"
        /// and "B", the second having PrefixStop "^XZ", the result is "^XAAB^XZ".
        /// </summary>
        private string AgregateCode(IChangeSet<BarCodeViewModel> changeSet)
        {
            // Only the first distinct start prefix in list order is used; a different PrefixStart
            // on a later element is ignored.
            var prefixes = Elementy
                .Where(x => !string.IsNullOrEmpty(x.PrefixStart?.Trim() ?? string.Empty))
                .Select(x => x.PrefixStart.Trim())
                .Distinct()
                .ToList();
            prefixes ??= new List<string>();
            prefixes = prefixes.Any() ? prefixes.Distinct().ToList() : new List<string>();
            var prefixStart = prefixes.FirstOrDefault() ?? string.Empty; // takie samo start

            var code = prefixStart + string.Join(string.Empty, Elementy.Select(x => x.Code));

            prefixes = Elementy
                .Where(x => !string.IsNullOrEmpty(x.PrefixStop?.Trim() ?? string.Empty))
                .Select(x => x.PrefixStop.Trim())
                .Distinct()
                .ToList();
            prefixes ??= new List<string>();
            prefixes = prefixes.Distinct().Select(x => x).ToList();
            // "${NL}" in stop prefixes becomes a line break before the first one is picked.
            prefixes = prefixes
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x => x.Replace("${NL}", Environment.NewLine).Trim())
                .Distinct()
                .ToList();
            var prefixStop = prefixes?.FirstOrDefault() ?? string.Empty; // takie samo stop

            // Remaining "${NL}" markers anywhere in the code are also turned into line breaks.
            var formatted = (code + prefixStop).Replace("${NL}", Environment.NewLine);
            // With Multiline, this drops whitespace-only lines.
            var withoutBlankLines = Regex.Replace(formatted, "^\\s+$[\\r\\n]*", string.Empty, RegexOptions.Multiline);
            // Collapses repeated ${prefixStart:'…'} tokens separated only by whitespace into one.
            // For example, "${prefixStart:'a'}\n${prefixStart:'a'}" becomes "${prefixStart:'a'}".
            var withoutRepeatedPrefixStart = Regex.Replace(withoutBlankLines, @"(\${prefixStart:'.*?'})(\s*\1)+", "$1", RegexOptions.Multiline);
            // Any remaining blank lines are removed, and lines are rejoined with "\n" regardless
            // of the platform line ending used above.
            return string.Join("\n", withoutRepeatedPrefixStart.Split("\n").Where(x => !string.IsNullOrEmpty(x.Trim())));
        }

        /// <summary>
        /// Subskrybuje wiadomości do przesunięcia do góry lub do dołu
        /// </summary>
        /// <param name="disposables"></param>
        private void SubscribeMessageBus(CompositeDisposable disposables)
        {
            // Moves the element one place toward the start. An element that is not in the list
            // gets index -1 and is ignored along with the first one.
            MessageBus.Current.Listen<BarCodeViewModel>("UpBarCodeViewModel")
                .Subscribe(x =>
                {
                    var index = Elementy.IndexOf(x);
                    // The first element stays where it is.
                    if (index <= 0) return;
                    Elementy.Move(Elementy.IndexOf(x), index - 1);
                    MessageClient?.SendInformation(
                        $"Przesunięto element {x?.Nazwa ?? string.Empty} {SelectedLanguage?.Nazwa ?? string.Empty} {SelectedSzablonZDysku?.NazwaSzablonu ?? string.Empty}",
                        "Przesunięto element");
                })
                .DisposeWith(disposables);

            // Removes the element and reports it; the name is read first so the message can still
            // use it.
            MessageBus.Current.Listen<BarCodeViewModel>("DeleteBarCodeViewModel")
                .Subscribe(x =>
                {
                    var name = x.Nazwa;
                    Elementy.Remove(x);
                    MessageClient?.SendInformation(
                        $"Usunięto element {name} {SelectedLanguage!.Nazwa} {SelectedSzablonZDysku?.NazwaSzablonu ?? string.Empty}",
                        "Usunięto element");
                })
                .DisposeWith(disposables);
            // Moves the element one place toward the end; an element that is not in the list is
            // ignored.
            MessageBus.Current.Listen<BarCodeViewModel>("DownBarCodeViewModel")
                .Subscribe(x =>
                {
                    // The last element stays where it is.
                    if (Elementy.IndexOf(x) < 0 || Elementy.IndexOf(x) >= Elementy.Count - 1) return;
                    Elementy.Move(Elementy.IndexOf(x), Elementy.IndexOf(x) + 1);
                    MessageClient?.SendInformation(
                        $"Przesunięto element {x?.Nazwa ?? string.Empty} {SelectedLanguage?.Nazwa ?? string.Empty} {SelectedSzablonZDysku?.NazwaSzablonu ?? string.Empty}",
                        "Przesunięto element");
                })
                .DisposeWith(disposables);
            // Clears the whole list; the message payload is not used.
            MessageBus.Current.Listen<BarCodeViewModel>("ClearBarCodeViewModel")
                .Subscribe(x =>
                {
                    Elementy.Clear();
                    MessageClient?.SendInformation("Wyczyszczono elementy", "Wyczyszczono elementy");
                })
                .DisposeWith(disposables);
            // Appends a clone of the element at the end of the list, reports it and asks the view
            // to scroll down.
            MessageBus.Current.Listen<BarCodeViewModel>("CopyBarCodeViewModel")
                .Subscribe(x =>
                {
                    var element = x.Clone() as BarCodeViewModel;
                    Elementy.Add(element!);
                    MessageClient?.SendInformation(
                        $"Skopiowano element {SelectedElement?.Nazwa ?? string.Empty} {SelectedLanguage?.Nazwa ?? string.Empty} {SelectedSzablonZDysku?.NazwaSzablonu ?? string.Empty}",
                        "Skopiowano element");
                    ScrollToBottom.Handle(Unit.Default).Subscribe().DisposeWith(disposables);
                })
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Writes UpdatedSzablon as JSON and Code as raw text into the folder from the
        /// Szablon_PATH_LOCAL setting, updates the matching entry in SzablonyNaDysku, and then
        /// reloads the saved template.
        /// </summary>
        private void ZapiszSzablonHandler()
        {
            if (UpdatedSzablon is null)
            {
                MessageClient?.SendError("Nie wybrano szablonu do zapisu");
                return;
            }

            // When the setting is absent or points to a missing folder, the default templates
            // folder is used and stored. If storing fails, the path becomes empty, the directory
            // check below fails, and nothing is written.
            if (!SettingsContainer.Instance.GetSetting(SettingsKeys.Szablon_PATH_LOCAL, out string szablon_path) ||
                !Directory.Exists(szablon_path))
            {
                szablon_path = PathsProvider.Instance.PathToSzablony();
                if (!SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Szablon_PATH_LOCAL, szablon_path))
                    szablon_path = string.Empty;
            }

            try
            {
                using var scope = new TransactionScope(TransactionScopeOption.RequiresNew);
                if (Directory.Exists(szablon_path))
                {
                    var typ = WybranyTypSzablonu!.Key;
                    // The language name is used as is, like the folder scan and
                    // ReagujNaZmianeNazwyITypuSzablonu do.
                    var fileName = $"{SelectedLanguage?.Nazwa}@{typ}@{UpdatedSzablon.NazwaSzablonu}";
                    var szablon = PathsProvider.PathCombine(szablon_path, fileName + Json);
                    var raw = PathsProvider.PathCombine(szablon_path, fileName + Txt);
                    // Paths from an earlier save are kept while their files exist; otherwise they
                    // are rebuilt from the language, the chosen type and the current name.
                    if (File.Exists(UpdatedSzablon.Sciezka) is false || UpdatedSzablon.Zapisany is false)
                        UpdatedSzablon.Sciezka = szablon;
                    if (File.Exists(UpdatedSzablon.SciezkaRawSzablon) is false || UpdatedSzablon.Zapisany is false)
                        UpdatedSzablon.SciezkaRawSzablon = raw;
                    // The list entry is found by IdSzablonu, which WczytajSzablonHandler copies
                    // from the list into UpdatedSzablon.
                    var szablonZDysku = SzablonyNaDysku.FirstOrDefault(x => x.IdSzablonu == UpdatedSzablon.IdSzablonu);
                    // If the name or type changed, the saved template is added to the list as a
                    // new entry with a fresh id, and the old entry stays. Otherwise the existing
                    // entry is updated in place.
                    if (UpdatedSzablon.NazwaSzablonu.Equals(szablonZDysku!.NazwaSzablonu) is false ||
                        UpdatedSzablon.TypSzablonu.Equals(szablonZDysku.TypSzablonu) is false)
                    {
                        var newSzablonZDysku = new SzablonZDysku() { IdSzablonu = Guid.NewGuid().ToString() };
                        newSzablonZDysku.Zapisany = true;
                        newSzablonZDysku.Apply(UpdatedSzablon);
                        SzablonyNaDysku.Add(newSzablonZDysku);
                        SelectedSzablonZDysku = newSzablonZDysku;
                    }
                    else
                    {
                        szablonZDysku.Zapisany = true;
                        szablonZDysku.Apply(UpdatedSzablon);
                        SelectedSzablonZDysku = szablonZDysku;
                    }

                    // The elements are turned into BcModel records just before the JSON is
                    // written, so the file reflects the list order at save time.
                    UpdatedSzablon.Elementy = Elementy.Select(x => new BcModel(x)).ToArray();
                    UpdatedSzablon.Zapisany = true;
                    File.WriteAllText(UpdatedSzablon.Sciezka, UpdatedSzablon.ToJson());
                    File.WriteAllText(UpdatedSzablon.SciezkaRawSzablon, Code!.Trim());
                    MessageClient?.SendInformation("Zapisano Szablon",
                        "Szablon został zapisany " + SelectedSzablonZDysku.NazwaSzablonu);
                    // Reloading rebuilds the elements and the header text from the files just
                    // written.
                    WczytajSzablonHandler();
                }
            }
            catch (Exception e)
            {
                // The error is shown to the user, and the exception is rethrown to the command.
                MessageClient?.SendError(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Saving is allowed only for a valid name, non-empty Code, a chosen type and at least one
        /// element. A valid name is non-blank, has at least two words, no leading or trailing
        /// space, no InvalidChars and at most 100 characters. "Moja etykieta" passes, while
        /// "Etykieta" fails because it is one word.
        /// </summary>
        private void ZapisywanieSzablonu()
        {
            IObservable<bool>? canZapiszSzablon =
                this.WhenAnyValue(
                        x => x.NazwaZaznaczonegoSzablonu,
                        x => x.Code,
                        x => x.WybranyTypSzablonu,
                        x => x.Elementy)
                    .Select(x => !string.IsNullOrWhiteSpace(x.Item1) &&
                                 x.Item1.Trim().Split(" ").Length >= 2 && !x.Item1.StartsWith(" ") &&
                                 !x.Item1.EndsWith(" ")
                                 && (x.Item1.Trim() is not null && x.Item1.Trim().Any(c => InvalidChars.Contains(c)) is false)
                                 && x.Item1.Length <= MaksymalnaLiczbaZnakow && !string.IsNullOrEmpty(x.Item2) &&
                                 x.Item3 is not null && x.Item4.Any());
            ZapiszSzablon = ReactiveCommand.Create(ZapiszSzablonHandler, canZapiszSzablon);
        }

        /// <summary>
        /// Loads the selected list entry: Code comes from the .txt file and UpdatedSzablon from the
        /// .json file. It does nothing when no entry is selected or its raw file does not exist.
        /// </summary>
        private void WczytajSzablonHandler()
        {
            if (SelectedSzablonZDysku is not null && File.Exists(SelectedSzablonZDysku.SciezkaRawSzablon))
            {
                Code = File.ReadAllText(SelectedSzablonZDysku.SciezkaRawSzablon ?? string.Empty);
                string? jsonData = File.ReadAllText(SelectedSzablonZDysku?.Sciezka ?? string.Empty);
                if (!string.IsNullOrEmpty(jsonData))
                {
                    // SprobujWczytacSzablon returns null with a message when the JSON is invalid
                    // for the selected entry.
                    UpdatedSzablon = SprobujWczytacSzablon(jsonData, out var errorMessage);

                    if (UpdatedSzablon is not null)
                    {
                        // Each element is added to the list before it is filled from its record.
                        Elementy.Clear();
                        foreach (var el in UpdatedSzablon.Elementy)
                        {
                            var element = new BarCodeViewModel();
                            Elementy.Add(element);
                            el.ToBarCodeViewModel(element);
                        }

                        UpdatedSzablon.IdSzablonu = SelectedSzablonZDysku!.IdSzablonu; ///kluczowa wartość
                        // Setting the name and type also triggers the throttled path update in
                        // ReagujNaZmianeNazwyITypuSzablonu.
                        NazwaZaznaczonegoSzablonu = UpdatedSzablon.NazwaSzablonu;
                        // If the stored type key is not among the known types, the first known
                        // type is used.
                        WybranyTypSzablonu = TypySzablonow.FirstOrDefault(x => x.Key == UpdatedSzablon.TypSzablonu) ??
                                             TypySzablonow.FirstOrDefault();
                        WczytanySzablon = $"[{UpdatedSzablon.TypSzablonu}] {UpdatedSzablon.NazwaSzablonu}";
                    }
                    else
                    {
                        // On a failed load, the editor is reset to an empty template with the
                        // first type and no UpdatedSzablon, so saving is blocked.
                        Code = string.Empty;
                        Elementy.Clear();
                        WczytanySzablon = string.Empty;
                        WybranyTypSzablonu = TypySzablonow.FirstOrDefault();
                        UpdatedSzablon = null;
                        Logger.Error("Błąd podczas wczytywania szablonu {Sciezka} - {Blad}",
                            SelectedSzablonZDysku?.Sciezka, errorMessage);
                        MessageClient?.SendError(
                            $"Błąd podczas wczytywania szablonu {SelectedSzablonZDysku?.Sciezka ?? string.Empty} {errorMessage}",
                            "Edytor szablonów");
                    }
                }
            }
        }

        /// <summary>
        /// Drops list entries never written to disk. If the selected entry is one of them, the
        /// selection moves to the first saved entry, or to null when there is none.
        /// </summary>
        private void UsunNiezapisaneSzablonyZListy()
        {
            if (SzablonyNaDysku.Any())
            {
                var szablonZapisany = SzablonyNaDysku.FirstOrDefault(x => x.Zapisany);
                var szablonyDoUsunięcia = SzablonyNaDysku.Where(x => !x.Zapisany).ToArray();
                if (SelectedSzablonZDysku != null &&
                    szablonyDoUsunięcia.Any(t => t.IdSzablonu.Equals(SelectedSzablonZDysku.IdSzablonu)))
                {
                    SelectedSzablonZDysku = szablonZapisany;
                }

                SzablonyNaDysku.Remove(szablonyDoUsunięcia);
            }
        }

        /// <summary>
        /// Starts an unsaved template in the list with an automatic name and selects it as the
        /// working copy.
        /// </summary>
        private void NowySzablonHandler()
        {
            UsunNiezapisaneSzablonyZListy();
            Elementy.Clear();
            Code = string.Empty;
            // Counts the templates whose name starts with "Nowy Szablon".
            var ilosc = SzablonyNaDysku?.Count(x => x.NazwaSzablonu?.Trim()?.StartsWith("Nowy Szablon") == true) ?? 0;
            var name = $"Nowy Szablon {SelectedLanguage!.Nazwa} {ilosc + 1}";
            var nowySzablonZDysku = new SzablonZDysku
            {
                NazwaSzablonu = name,
                TypSzablonu = WybranyTypSzablonu?.Key ?? TypySzablonow.FirstOrDefault()?.Key,
                Zapisany = false
            };
            NazwaZaznaczonegoSzablonu = name;
            SzablonyNaDysku!.Add(nowySzablonZDysku);
            SelectedSzablonZDysku = nowySzablonZDysku;
            // UpdatedSzablon is a copy, so edits before saving do not change the list entry.
            UpdatedSzablon = SzablonZDysku.Copy(nowySzablonZDysku);
            WczytajSzablonHandler();
            // The header is set after the load attempt, so it shows the new template.
            WczytanySzablon = "[" + SelectedSzablonZDysku.TypSzablonu + "] " + SelectedSzablonZDysku.NazwaSzablonu;
        }

        private void TworzenieNowegoSzablonu(CompositeDisposable disposables)
        {
            // New templates need at least one language, and the selected language must have at
            // least one group to create elements from.
            IObservable<bool>? canNowySzablon =
                this.WhenAnyValue(
                        x => x.Languages,
                        x => x.SelectedLanguage)
                    .Select(x => x.Item1 is not null && x.Item1.Any() &&
                                 x.Item2 is not null && x.Item2.GrupyJezykowe.Any());
            NowySzablon = ReactiveCommand.Create(NowySzablonHandler, canNowySzablon).DisposeWith(disposables);
        }

        /// <summary>
        /// Opens a separate ZplView window showing the current Code.
        /// </summary>
        private void PodgladSzablonHandler()
        {
            var view = new ZplView();
            view.ViewModel.ZplCode = Code;
            view.Show();
        }

        private void PodgladanieSzablonu(CompositeDisposable disposables)
        {
            // Preview is enabled only when the trimmed Code starts with the ZPL label start
            // command ^XA and ends with the end command ^XZ.
            IObservable<bool>? canPodglad =
                this.WhenAnyValue(x => x.Code)
                    .Select(x => !string.IsNullOrEmpty(x) && x.Trim().StartsWith("^XA") && x.Trim().EndsWith("^XZ"));
            Podglad = ReactiveCommand.Create(PodgladSzablonHandler, canPodglad).DisposeWith(disposables);
        }

        /// <summary>
        /// The command is built only when Languages already has entries; otherwise the method logs,
        /// reports "Brak języków" and returns.
        /// </summary>
        private void CommandTworzeniaObiektowListyElementow()
        {
            if (Languages is null || Languages.Any() is false)
            {
                Logger?.Error("Brak języków Languages={Languages}", Languages);
                MessageClient?.SendError("Brak języków");
                return;
            }

            UtworzObiekt = ReactiveCommand.Create<GrupaJezykowa>((typObiekyu) =>
            {
            });
        }

        /// <summary>
        /// Accepts the parsed JSON only when its type is known and its paths, name and type match
        /// the selected list entry exactly. Its paths must also end in .txt and .json, the name
        /// must have at least two words and at most 100 characters, and there must be at least one
        /// element. A file whose stored paths differ from where it was found is therefore refused.
        /// </summary>
        private SzablonZDysku? SprobujWczytacSzablon(string jsonData, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(jsonData))
            {
                var szablon = jsonData.FromJson<SzablonZDysku>();
                // A null parse result or no selected entry gives the "unknown problem" message; a
                // type check or field check failure gives the specific messages below.
                if (szablon is not null && SelectedSzablonZDysku is not null)
                {
                    if (TypySzablonow.Select(x => x.Key).Contains(SelectedSzablonZDysku.TypSzablonu) is false)
                    {
                        errorMessage = "Nieobsługiwany typ szablonu";
                        return null;
                    }

                    if (szablon.SciezkaRawSzablon.Equals(SelectedSzablonZDysku.SciezkaRawSzablon) &&
                        szablon.SciezkaRawSzablon.EndsWith(Txt) &&
                        szablon.Sciezka.Equals(SelectedSzablonZDysku.Sciezka) && szablon.Sciezka.EndsWith(Json) &&
                        szablon.NazwaSzablonu.Equals(SelectedSzablonZDysku.NazwaSzablonu) &&
                        szablon.NazwaSzablonu.Trim().Split(" ").Length >= 2 &&
                        szablon.NazwaSzablonu.Length <= MaksymalnaLiczbaZnakow && // zbyt duza nazwa 100 jest max
                        szablon.TypSzablonu.Equals(SelectedSzablonZDysku.TypSzablonu) &&
                        szablon.Elementy.Any())
                    {
                        return szablon;
                    }

                    errorMessage = "Szablon zawiera błędy. Nie można odczytać szablonu";
                    return null;
                }

                errorMessage = "Wystąpił nieznany problem. Nie można odczytać szablonu, spróbuj ponownie";
                return null;
            }

            errorMessage = "Szablon nie zawiera specyfikacji. Nie można odczytać szablonu";
            return null;
        }

        private void TypSzablonuOrazValidation(CompositeDisposable disposables)
        {
            // Follows the list's Count, so the rule is checked again once the types are loaded.
            this.ValidationRule(viewModel => viewModel.TypySzablonow,
                    this.WhenAnyValue(viewModel => viewModel.TypySzablonow.Count).Select(count => count > 0),
                    "Brak typów szablonów. ")
                .DisposeWith(disposables);
            // Saving and file naming both read WybranyTypSzablonu, so an unset type is reported
            // here.
            this.ValidationRule(viewModel => viewModel.WybranyTypSzablonu,
                    typ => typ is not null,
                    "Nie wybrano typu szablonu. ")
                .DisposeWith(disposables);
            // Whenever the type list is empty, types are fetched from Database as a task; Concat
            // handles fetches one after another. An empty result is ignored, so the list stays
            // empty and no type is selected.
            this.WhenAnyValue(viewModel => viewModel.TypySzablonow.Count)
                .Where(x => x == 0)
                .Select(_ => Database!.GetTemplateTypes().ToObservable())
                .Concat()
                .Where(x => x.Count > 0)
                .Select(x => x.Select(a => a.Map()))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    TypySzablonow.Clear();
                    TypySzablonow.AddRange(x);
                    // The first type is selected, unless a type whose name contains "rpw" (in any
                    // case) exists, in which case that type is preferred.
                    WybranyTypSzablonu = TypySzablonow.FirstOrDefault();
                    if (TypySzablonow.Any(a => a.Name.ToLower().Contains("rpw")))
                        WybranyTypSzablonu = TypySzablonow.First(c => c.Name.ToLower().Contains("rpw"));
                })
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Name rules shown to the user. An empty name fails only the first rule, because the other
        /// rules pass on empty, so only one message appears.
        /// </summary>
        private void NazwaSzablonuValidation(CompositeDisposable disposables)
        {
            this.ValidationRule(viewModel => viewModel.NazwaZaznaczonegoSzablonu,
                    szablon => !string.IsNullOrWhiteSpace(szablon),
                    "Szablon musi posiadać nazwę i musi zostać wybrany. ")
                .DisposeWith(disposables);
            this.ValidationRule(viewModel => viewModel.NazwaZaznaczonegoSzablonu,
                    szablon => string.IsNullOrEmpty(szablon) || szablon.Trim().Split(" ").Length >= 2,
                    "Nazwa musi posiadać minimum dwa słowa")
                .DisposeWith(disposables);
            this.ValidationRule(viewModel => viewModel.NazwaZaznaczonegoSzablonu,
                    szablon =>
                        string.IsNullOrEmpty(szablon) || szablon!.StartsWith(" ") is false && szablon.EndsWith(" ") is false,
                    "Nazwa szablonu nie może zaczynać się ani kończyć spacją. ")
                .DisposeWith(disposables); //nie moze zaczac sie i nie moze sie konczyc spacja,
            this.ValidationRule(viewModel => viewModel.NazwaZaznaczonegoSzablonu,
                    TemplateNameValidationHelper.AreAllCharactersValid,
                    TemplateNameValidationHelper.AreAllCharactersValidMessage)
                .DisposeWith(disposables);
            this.ValidationRule(viewModel => viewModel.NazwaZaznaczonegoSzablonu,
                    szablon =>
                        (string.IsNullOrEmpty(szablon) || szablon.Length <= MaksymalnaLiczbaZnakow),
                    "Nazwa nie może być dłuższa niż 100 znaków. ")
                .DisposeWith(disposables);
        }

        private void ObslugaSciezkiDoSzablonow(CompositeDisposable disposables)
        {
            // The path rules only report problems; the method resolves the path itself below.
            this.ValidationRule(viewModel => viewModel.Sciezka,
                    s => !string.IsNullOrEmpty(s),
                    "Ścieżka do lokalnych szablonów powinna zostać ustawiona")
                .DisposeWith(disposables);
            this.ValidationRule(viewModel => viewModel.Sciezka,
                    s => !string.IsNullOrEmpty(s) && Directory.Exists(s),
                    "Ścieżka do lokalnych szablonów powinna zostać ustawiona i powinna istnieć.")
                .DisposeWith(disposables);
            // Resolves Sciezka from the Szablon_PATH_LOCAL setting. A stored folder that exists is
            // used as is. A stored folder that is missing is replaced by the default templates
            // folder, and the settings file is saved when the update succeeds.
            if (SettingsContainer.Instance.GetSetting(SettingsKeys.Szablon_PATH_LOCAL, out string sciezka))
            {
                if (Directory.Exists(sciezka) is false)
                {
                    Logger.Error("Ścieżka do lokalnych szablonów nie istnieje '{Szablon_PATH_LOCAL}'",
                        SettingsKeys.Szablon_PATH_LOCAL);
                    Sciezka = PathsProvider.Instance.PathToSzablony();
                    MessageClient?.SendWarning("Ścieżka do lokalnych szablonów nie istnieje została ustawiona automatycznie " +
                                               Sciezka);
                    var saved = SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Szablon_PATH_LOCAL, Sciezka);
                    if (saved)
                    {
                        MessageClient?.SendWarning(
                            "Ścieżka do lokalnych szablonów została ustawiona automatycznie " + Sciezka);
                        SettingsContainer.Instance.SaveSettingsToJsonFile(PathsProvider.Instance.SettingsJsonPath());
                    }
                    else
                    {
                        MessageClient?.SendError("Ścieżka do lokalnych szablonów nie została ustawiona " + Sciezka);
                    }
                }
                else
                {
                    Sciezka = sciezka;
                }
            }
            else
            {
                Logger.Error("Ścieżka do lokalnych szablonów nie została ustawiona '{Szablon_PATH_LOCAL}'",
                    SettingsKeys.Szablon_PATH_LOCAL);
                MessageClient?.SendError("Ścieżka do lokalnych szablonów nie została ustawiona");
                // With no stored setting, the default folder is added as the setting. If adding
                // fails, Sciezka is emptied, which fails the path rules and prevents the folder
                // scan.
                Sciezka = PathsProvider.Instance.PathToSzablony();
                var saved = SettingsContainer.Instance.AddSetting(SettingsKeys.Szablon_PATH_LOCAL, Sciezka);
                if (saved)
                {
                    MessageClient?.SendWarning(
                        "Ścieżka do lokalnych szablonów została ustawiona automatycznie " + Sciezka);
                    SettingsContainer.Instance.SaveSettingsToJsonFile(PathsProvider.Instance.SettingsJsonPath());
                }
                else
                {
                    MessageClient?.SendError("Ścieżka do lokalnych szablonów nie została ustawiona " + Sciezka);
                    Sciezka = string.Empty;
                }
            }
        }
    }
}
