/*
 * Prints a batch of labels: a subclass supplies the label data through PobierzDaneWydrukuEzd, and
 * Run drives the whole job. Run loads the template file, works out EPL or ZPL from it, picks the
 * default printer and reads the metatag keys for WydrukRodzaj. It then fetches the label XML,
 * extracts one value list per label and pairs each list with the keys. It adds printer-specific
 * entries to each pairing, fills the template once per label and prints the results. The
 * dictionaries built by WytworzPolaczeniaDanychEtykiet are shared, changed in place, between the
 * EPL/ZPL helpers and MetaTagTool.
 */
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using EdytorSzablonow = OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow;
using ILogger = Serilog.ILogger;
using Serilog;
using QUADARIO.Module.Common.Helpers;
using OBDEREX.Desk.Models.Enums;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions {
    public abstract class WydrukInterceptorSessionMode : WydrukNowySessionMode {
        #region Dependency Injection

        protected WydrukInterceptorSessionMode(EdytorSzablonow.Abstractions.IO.IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, Serilog.ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, IMessageGroupClient messageGroupClient) : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient) {
        }
        #endregion Dependency Injection
        /// <summary>
        /// Subclasses implement the actual retrieval; PobierzDaneWydrukow builds the request from
        /// startArgs.Token and the print mode and passes both here.
        /// </summary>
        public abstract Task<WydrukKorespondencjiPrzychodzacejResponse> PobierzDaneWydrukuEzd(WydrukKorespondencjiPrzychodzacejRequest request, ArgumentyStartuResponse startArgs);

        public override async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default) {
            // A short correlation id (first 8 characters of a GUID) appears only in the error
            // logs, so one failing run can be matched across log lines.
            string id = Guid.NewGuid().ToString()[..8];
            string operand = PrzygotujOperand(startArgs);
            // The same template text is used twice: OkreslTrybWydruku reads the mode from it, and
            // HandleMetatagsFromTemplateFile fills it later.
            string templateData = await PrinterProvider.GetPlikSzablonu(KluczUstawien, KluczSzablonu);
            // Each setup check below logs, sends an error to the message group and returns without
            // printing, so a missing template, mode, printer or key list ends the run quietly
            // rather than throwing.
            if (string.IsNullOrEmpty(templateData)) {
                Logger.Error("{Operand} | Błąd pobierania pliku szablonu {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania pliku szablonu", EzdSystemType.AutoProg);
                return;
            }
            Logger.Verbose("{Operand} | Plik szablonu - OK", operand);
            string trybWydruku = OkreslTrybWydruku(templateData);
            if (string.IsNullOrEmpty(trybWydruku)) {
                Logger.Error("{Operand} | Błąd pobierania trybu wydruku {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania trybu wydruku", EzdSystemType.AutoProg);
                return;
            }
            Logger.Verbose("{Operand} | Tryb wydruku - OK {Tryb}", operand, trybWydruku);
            string printer = await PrinterProvider.GetDomyslnaDrukarka();
            if (string.IsNullOrEmpty(printer)) {
                Logger.Error("{Operand} | Błąd pobierania drukarki {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania drukarki", EzdSystemType.AutoProg);
                return;
            }
            Logger.Verbose("{Operand} | Wybór drukarki - OK ({Drukarka})", operand, printer);
            List<string> klucze = Database.GetMetatagsByTypeName(WydrukRodzaj);
            if (klucze.Count == 0) {
                Logger.Error("{Operand} | Błąd pobierania kluczy metatagów {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania kluczy metatagów", EzdSystemType.AutoProg);
                return;
            }
            Logger.Verbose("{Operand} | Klucze metatagów - OK ({klucze})", operand, string.Join(", ", klucze));
            // Not inside the try below, so an exception from fetching or parsing
            // (PobierzDaneWydrukow rethrows) leaves Run to the caller.
            List<List<string>> daneWydrukow = await PobierzDaneWydrukow(startArgs, trybWydruku);

            if (!daneWydrukow.Any()) {
                Logger.Error("{Operand} | EPL");
            }

            Logger.Verbose("{Operand} | Dane wydruków - OK", operand);
            // Key order matters: value i of each label is bound to klucze[i].
            List<Dictionary<string, string>> dane = WytworzPolaczeniaDanychEtykiet(daneWydrukow, klucze, operand);
            // The comparisons are case-sensitive, so only exactly "EPL" or "ZPL" adds the extra
            // entries; they must be added before the template is filled so its metatags can use
            // them.
            if (trybWydruku.Equals("EPL")) {
                Logger.Verbose("{Operand} | EPL - wprowadzanie tagów wymiarów etykiety", operand);
                await DodajInformacjeWymiarowEPL(dane);
            }
            if (trybWydruku.Equals("ZPL")) {
                Logger.Verbose("{Operand} | ZPL - wprowadzenie tagu czcionki", operand);
                await UstawCzcionkeZPL(dane);
            }
            Logger.Verbose("{Operand} | Przygotowywanie wydruków ", operand);
            // Produces the print strings from the pairings and the template, which are printed and
            // counted below.
            List<string> printings = MetaTagTool.HandleMetatagsFromTemplateFile(dane, templateData);
            Logger.Verbose("{Operand} | Przygotowano", operand);
            string codePage = await PrinterProvider.GetStronaKodowa();
            // Only printing is guarded; a failure here is logged and reported with WydrukRodzaj,
            // and Run still completes normally.
            try {
                Logger.Information("{Operand} | Drukowanie etykiet w sesji", operand);
                DrukujEtykiety(printings, printer, codePage, string.Empty);
                Logger.Information("{Operand} | Wydrukowano etykiety", operand);
                await _messageGroupClient.SendInformationAsync($"Wydrukowano etykiety w ilosci {printings.Count}", WydrukRodzaj, EzdSystemType.AutoProg);
            }
            catch (Exception ex) {
                Logger.Error(ex, "{Operand} | wystąpił problem z wydrukowaniem etykiet", operand);
                await _messageGroupClient.SendErrorAsync(ex, "Błąd wykonywania wydruków", WydrukRodzaj, EzdSystemType.AutoProg);
            }
        }
        /// <summary>
        /// Adds the same font entry to every label dictionary, choosing the bitmap or the standard
        /// font from one provider setting that is read once. Dictionary.Add throws if a dictionary
        /// already has the ZPLFont key.
        /// </summary>
        public virtual async Task UstawCzcionkeZPL(List<Dictionary<string, string>> klucze) {
            bool bitmap = await PrinterProvider.CzyCzcionkaZPLBitmap();
            foreach (Dictionary<string, string> dane in klucze) {
                if (bitmap) { dane.Add(ZPLFont, bitmapFont); }
                else { dane.Add(ZPLFont, standardFont); };
            }
        }

        #region EPL

        private bool CzySzablonDomyslny(string templateData) {
            return templateData.Split("@").Last().Replace(".txt", string.Empty).ToLower().Equals("default");
        }
        /// <summary>
        /// Reads the resolution, width and height from the provider once, then writes the same
        /// converted width and height into every label dictionary. Add throws if either key is
        /// already present.
        /// </summary>
        public virtual async Task DodajInformacjeWymiarowEPL(List<Dictionary<string, string>> klucze) {
            int rozdzielczosc = await PrinterProvider.PobierzRozdzielczoscEtykiety();
            async Task<int> konwersjaWMilimetry_szer() {
                int wartosc = await PrinterProvider.PobierzSzerokoscEtykiety();
                return konwersja(wartosc);
            }
            async Task<int> konwersjaWMilimetry_wys() {
                int wartosc = await PrinterProvider.PobierzWysokoscEtykiety();
                return konwersja(wartosc);
            }
            // Converts millimetres to dots, using 25.4 mm per inch and rozdzielczosc as dots per
            // inch, rounded down. For example, 50 mm at 203 gives 50 / 25.4 * 203 = 399.6, stored
            // as 399.
            int konwersja(int wartosc) => (int)Math.Floor(wartosc / 25.4 * rozdzielczosc);
            int szerokosc = await konwersjaWMilimetry_szer();
            int wysokosc = await konwersjaWMilimetry_wys();
            foreach (Dictionary<string, string> dane in klucze) {
                dane.Add(EPLSzerokosc, $"{szerokosc}");
                dane.Add(EPLWysokosc, $"{wysokosc}");
            }
        }
        #endregion EPL
        #region Dane produkcja
        public virtual async Task<List<List<string>>> PobierzDaneWydrukow(ArgumentyStartuResponse startArgs, string trybWydruku) {
            // Logs the arguments before they are checked, so a null startArgs is still logged.
            Logger.Information("PobierzDaneWydrukow | {StartArgs},{TrybWydruku}", startArgs, trybWydruku);
            ArgumentNullException.ThrowIfNull(startArgs);
            ArgumentNullException.ThrowIfNull(trybWydruku);
            ArgumentNullException.ThrowIfNull(startArgs);
            ArgumentException.ThrowIfNullOrEmpty(trybWydruku);
            string operand = string.Empty;
            WydrukKorespondencjiPrzychodzacejResponse? response = null;
            try {
                // Runs inside the try so that any failure in building the operand, the request or
                // the EZD call is logged with whatever operand is known, then rethrown unchanged.
                operand = PrzygotujOperand(startArgs);
                Logger.Verbose("{Operand} | PobierzDaneWydrukow | Przygotowanie requestu", operand);
                WydrukKorespondencjiPrzychodzacejRequest request = new(startArgs.Token, trybWydruku);
                Logger.Verbose("{Operand} | PobierzDaneWydrukow | Oczekiwanie na odpowiedz", operand);
                response = await PobierzDaneWydrukuEzd(request, startArgs);
                Logger.Verbose("{Operand} | PobierzDaneWydrukow | Otrzymano opdowiedz", operand);
            }
            catch (Exception ex) {
                Logger.Error(ex, "{Operand} | PobierzDaneWydrukow | Błąd pobierania danych wydruków", operand);
                throw;
            }
            finally {
                // Logs the label count only when a response arrived; on the exception path nothing
                // extra is logged.
                if (response is not null) { Logger.Verbose("{Operand} | Otrzymano odpowiedź :: Etykiety {Count}", operand, response.EtykietyXml.Count); }
            }

            // Passes the mode on so the extraction uses the matching EPL or ZPL parser.
            return WyciagnijDaneZXml(trybWydruku, response.EtykietyXml, operand);
        }

        /// <summary>
        /// Używa modułu Helpers z ND.Module.Common do wyciągnięcia danych z encji XML z szablonem wydruku.
        /// Zwraca listę list tagów. Każda lista często zawiera kody EPL lub ZPL do wyświetlenia etykiety.
        /// </summary>
        private List<List<string>> WyciagnijDaneZXml(string trybWydruku, List<string> etykietyXml, string operand = "") {
            ArgumentNullException.ThrowIfNull(trybWydruku);
            ArgumentNullException.ThrowIfNull(etykietyXml);
            ArgumentNullException.ThrowIfNull(operand);
            ArgumentException.ThrowIfNullOrEmpty(trybWydruku);

            if (etykietyXml.Count == 0) throw new ArgumentException("Value cannot be an empty collection.", nameof(etykietyXml));

            Logger.Verbose("{Operand} | Pobieranie danych z szablonu :: trybWydruku ({TrybWydruku})", operand, trybWydruku);

            List<List<string>> wynik;
            switch (trybWydruku) {
                case "EPL":
                    // Each XML string becomes the tag list found by the EPL helper, unchanged.
                    wynik = [.. etykietyXml.Select(x => {
                        Logger.Information("{Operand} | Wyciąganie danych z wzorca XML-EPL |", operand);
                        return TemplateXMLDataRegexHelper.FindEplTagsFromText(x);
                    })];
                    break;

                case "ZPL":
                    wynik = [.. etykietyXml.Select(x => {
                        Logger.Information("{Operand} | Wyciąganie danych z wzorca XML-ZPL |", operand);
                        //Nie wszystkie etykiety mogą zawierać ten sam szablon ZPL, dlatego pobieramy je wszystkie i wrzucamy wszystkie znaki do danych kluczy 
                        List<string> zplTagi = [];
                        // A null result from the helper is turned into an exception instead of an
                        // empty label.
                        List<string> wyciagnijZplTag = TemplateXMLDataRegexHelper.FindZplTagsFromText(x) ?? throw new ArgumentNullException("TemplateXMLDataRegexHelper.FindZplTagsFromText(x)");
                        foreach (var tag in wyciagnijZplTag) {
                            //jak ostatni element w tej liście to sprawdzamy znak nw czyli \& opisany w podręczniku do ZPL jako znak nowej linii
                            if (tag == wyciagnijZplTag.Last()) { //tag to odczytany szablon
                                string[] textSplit = tag
                                    .Split(["\\&"], StringSplitOptions.RemoveEmptyEntries)
                                    .Select(t => t.Replace("\n", string.Empty).Replace(Environment.NewLine, string.Empty))
                                    .ToArray();
                                zplTagi.AddRange(textSplit);
                            }
                            else {
                                zplTagi.Add(tag);
                            }
                        }
                        return zplTagi;
                    })];
                    break;

                default:
                    Logger.Error("{Operand} | Nieprawidłowy tryb wydruku :: {Tryb}", operand, trybWydruku);
                    // The message is the parameter name, not the bad value; the value itself goes
                    // only to the log above.
                    throw new InvalidDataException(nameof(trybWydruku));
            }

            Logger.Verbose("{Operand} | Pobrano {TrybWydruku}", operand, trybWydruku);

            return wynik;
        }
        #endregion Dane produkcja
        #region Wytworzenie połączeń konkretnych danych do konkretnych metatagów
        /// <summary>
        /// Builds one dictionary per label, in label order. Every label uses the same keys list, so
        /// a label's position in its list decides which metatag each value fills.
        /// </summary>
        public virtual List<Dictionary<string, string>> WytworzPolaczeniaDanychEtykiet(List<List<string>> specs, List<string> keys, string operand) {
            Logger.Verbose("{Operand} | Łączenie danych etykiety z kluczami szablonu", operand);
            List<Dictionary<string, string>> listaPolaczen = [];
            foreach (List<string> tags in specs) {
                int wiazanie = specs.IndexOf(tags);
                Logger.Verbose("{Operand} | RPW - laczenie Klucze-Etykiety | Etykieta nr: {Wiazanie}", operand, wiazanie);
                // Any binding failure is logged in WytworzPolaczeniaMetatagowZWartosciami and
                // rethrown, which stops the whole batch.
                listaPolaczen.Add(WytworzPolaczeniaMetatagowZWartosciami(tags, keys, operand)!);
                Logger.Verbose("{Operand} | RPW - laczenie Klucze-Etykiety | Etykieta nr: {Wiazanie} - OK", operand, wiazanie);
            }
            return listaPolaczen;
        }
        /// <summary>
        /// Pairs wartosci[i] with keys[i] for each value. Extra keys are ignored, while more values
        /// than keys makes keys[i] throw ArgumentOutOfRangeException. A duplicate key makes Add
        /// throw ArgumentException. Either error is logged and rethrown.
        /// </summary>
        public virtual Dictionary<string, string> WytworzPolaczeniaMetatagowZWartosciami(List<string> wartosci, List<string> keys, string operand = "") {
            try {
                Dictionary<string, string> metatagBindings = [];
                ArgumentNullException.ThrowIfNull(metatagBindings);
                for (int i = 0; i < wartosci.Count; i++) {
                    Logger.Verbose("{Operand} | RPW - laczenie MetaTag-Wartosc | [{Wiązanie}] ({Klucz},{Wartosc})", operand, i, keys[i], wartosci[i]);
                    metatagBindings.Add(keys[i], wartosci[i]);
                    Logger.Verbose("{Operand} | RPW - laczenie MetaTag-Wartosc | [{Wiązanie}] OK", operand, i);
                }
                return metatagBindings;
            }
            catch (Exception ex) {
                Logger.Error(ex, "{Operand} | RPW - laczenie MetaTag-Wartosc | Nieoczekiwany błąd", operand);
                throw;
            }
        }
        #endregion Wytworzenie połączeń konkretnych danych do konkretnych metatagów
    }
}
