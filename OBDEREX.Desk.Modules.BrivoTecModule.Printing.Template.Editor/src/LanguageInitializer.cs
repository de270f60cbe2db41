/*
 * Builds the two printer-language tabs, ZPL and EPL, that the template editor offers as palettes
 * of label elements. InitTabs calls one initializer per language. Each initializer first gets a
 * tab from InitializeGroupTabs, which creates sixteen input aggregates in a fixed order, adds them
 * to the tab and hands them back through out parameters. The language-specific methods then
 * overwrite each aggregate's name, field type and start and stop strings through SetupField. They
 * also append fluent Add… chains whose literal texts, ranges and selects lay out the parts of that
 * element's printer command. ZPL gets two extra elements that EPL lacks: a font placeholder and a
 * vertical line.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Extensions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor
{
    /// <summary>
    /// Holds no instance state, only constants and methods, so every call to InitTabs builds a new,
    /// independent set of view models.
    /// </summary>
    public class LanguageInitializer : ILanguageInitializer
    {
        /// <summary>
        /// Start string given to every EPL element. It is a header of EPL setup commands, and the
        /// values after q and Q are @-delimited placeholders rather than fixed numbers.
        /// </summary>
        private const string EplPrefix = "N\n" +
                                         "q@EPLSzerokosc@\n" +
                                         "Q@EPLWysokosc@\n" +
                                         "D7\n" +
                                         "I8,2,001\n";

        /// <summary>
        /// EPL print command that ends every EPL element, paired with EplPrefix in SetupField.
        /// </summary>
        private const string EplSuffix = "P1";
        private const string EplTabName = "EPL";
        /// <summary>
        /// Bounds shared by nearly every coordinate, length and thickness range in both languages.
        /// Changing them widens or narrows all of those inputs at once.
        /// </summary>
        private const int MinPositionRange = 1;
        private const int MaxPositionRange = 32000;
        /// <summary>
        /// Bar-width bounds used only by the EPL Code 128 element: narrow bar 1–10, wide bar 2–30.
        /// </summary>
        private const int MinNarrowCode128Scale = 1;
        private const int MaxNarrowCode128Scale = 10;
        private const int MinWideCode128Scale = 2;
        private const int MaxWideCode128Scale = 30;
        private const int MinBarCodeHeight = 10;
        /// <summary>
        /// Tied to MaxPositionRange, so the barcode height cap always follows the position cap. The
        /// EPL barcode uses MinBarCodeHeight as its lower bound, while the ZPL barcode uses
        /// MinPositionRange.
        /// </summary>
        private const int MaxBarCodeHeight = MaxPositionRange;
        /// <summary>
        /// Scale bounds used only by the EPL QR element. The ZPL QR element has its own literal
        /// 1–10 range.
        /// </summary>
        private const int MinQRScale = 1;
        private const int MaxQRScale = 99;
        /// <summary>
        /// ZPL label-format start (^XA) and end (^XZ) commands. They wrap every ZPL element the way
        /// EplPrefix and EplSuffix wrap EPL ones.
        /// </summary>
        private const string ZplPrefix = "^XA";
        private const string ZplSuffix = "^XZ";
        private const string ZplTabName = "ZPL";

        /// <summary>
        /// Builds ZPL first, then EPL, and returns them in that order. A consumer that picks tabs
        /// by index sees ZPL at 0 and EPL at 1.
        /// </summary>
        public List<TabViewModel> InitTabs()
        {
            var zpl = InitializeZplTab();
            var epl = InitializeEplTab();

            return
            [
                zpl,
                epl
            ];
        }

        /// <summary>
        /// Creates the sixteen elements both languages share and adds each to SourceOfControls
        /// right after creating it. The list order is therefore fixed here, not by the order in
        /// which callers later configure the elements. The out parameters return the same
        /// aggregates so the caller can fill in their language-specific commands afterwards.
        /// </summary>
        private TabViewModel InitializeGroupTabs(
            string name,
            out InputAggregateViewModel barcode,
            out InputAggregateViewModel line,
            out InputAggregateViewModel qRcode,
            out InputAggregateViewModel rectangle,
            out InputAggregateViewModel textField,
            out InputAggregateViewModel rpwMetatags,
            out InputAggregateViewModel scdMetatags,
            out InputAggregateViewModel sckMetatags,
            out InputAggregateViewModel rkwzbMetatags,
            out InputAggregateViewModel rkwwMetatags,
            out InputAggregateViewModel rkwzMetatags,
            out InputAggregateViewModel rkweMetatags,
            out InputAggregateViewModel rkwkMetatags,
            out InputAggregateViewModel wewMetatags,
            out InputAggregateViewModel nnrMetatags,
            out InputAggregateViewModel rawCode
        )
        {
            var result = new TabViewModel
            {
                Header = name
            };

            // The names, icons and field types passed here are only initial values. SetupField
            // later overwrites the name and field type; for example "Barcode" becomes "Kod
            // kreskowy - Code 128" on the EPL tab. The icon set here is kept because SetupField
            // never touches it.
            barcode = CreateInputAggregateViewModel("Barcode", "BarcodeScan", "Kod kreskowy");
            result.SourceOfControls.Add(barcode);
            line = CreateInputAggregateViewModel("Line", "ApplicationBraces", "Linia");
            result.SourceOfControls.Add(line);
            qRcode = CreateInputAggregateViewModel("QRcode", "BarcodeScan", "Kod QR");
            result.SourceOfControls.Add(qRcode);
            rectangle = CreateInputAggregateViewModel("Rectangle", "ApplicationBraces", "Prostokąt");
            result.SourceOfControls.Add(rectangle);
            textField = CreateInputAggregateViewModel("TextField", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(textField);
            
            // All eleven metatag aggregates share the FormatFont icon and the "Pole tekstowe"
            // field type. They differ only in the template type that the language initializer
            // later binds to them.
            rpwMetatags = CreateInputAggregateViewModel("Metatagi RPW", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rpwMetatags);
            
            scdMetatags = CreateInputAggregateViewModel("Metatagi - Skład chronologiczny/dokumenty", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(scdMetatags);
            
            sckMetatags = CreateInputAggregateViewModel("Metatagi - Skład chronologiczny/karton", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(sckMetatags);
            
            rkwzbMetatags = CreateInputAggregateViewModel("Metatagi - RKW/Zwrotka blank", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rkwzbMetatags);
            
            rkwwMetatags = CreateInputAggregateViewModel("Metatagi - RKW/Wkładka", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rkwwMetatags);
            
            rkwzMetatags = CreateInputAggregateViewModel("Metatagi - RKW/Zwrotka", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rkwzMetatags);
            
            rkweMetatags = CreateInputAggregateViewModel("Metatagi - RKW/Etykieta", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rkweMetatags);
            
            rkwkMetatags = CreateInputAggregateViewModel("Metatagi - RKW/Koperta", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rkwkMetatags);
            
            wewMetatags = CreateInputAggregateViewModel("Metatagi - Etykieta pism wewnętrznych", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(wewMetatags);
            
            nnrMetatags = CreateInputAggregateViewModel("Metatagi - Etykieta Numer Nadawczy R", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(nnrMetatags);
            
            // Raw-code element, added last among the shared ones, so it ends the shared part of
            // each tab.
            rawCode = CreateInputAggregateViewModel("Kod źródłowy", "FormatFont", "Pole tekstowe");
            result.SourceOfControls.Add(rawCode);

            return result;
        }

        /// <summary>
        /// Returns an aggregate with empty start and stop strings and a comma separator, so an
        /// element still works as a bare entry before any language setup runs.
        /// </summary>
        private InputAggregateViewModel CreateInputAggregateViewModel(string tagName, string icon, string fieldType)
        {
            var result = new InputAggregateViewModel
            {
                Nazwa = tagName,
                PrefixStart = string.Empty,
                PrefixStop = string.Empty,
                SeparatorTag = ",",
                Icon = icon
            };

            // Picks the first entry of FiledTypes whose Nazwa equals fieldType. If nothing
            // matches, FirstOrDefault leaves the default, so a misspelled type name fails silently
            // instead of throwing.
            result.SelectedFieldType = result.FiledTypes.FirstOrDefault(x => x.Nazwa == fieldType);
            return result;
        }

        /// <summary>
        /// Overwrites the five settings that make an aggregate belong to one language. Every call
        /// in this file uses the default comma separator, so all elements in both tabs separate
        /// their parameters with ",".
        /// </summary>
        private static void SetupField(
            InputAggregateViewModel input,
            string nazwa,
            string fieldType,
            string prefixStart,
            string prefixStop,
            string separatorField = ",")
        {
            input.SeparatorTag = separatorField;
            input.PrefixStop = prefixStop;
            input.PrefixStart = prefixStart;
            input.Nazwa = nazwa;
            // Same lookup as in CreateInputAggregateViewModel. Here it replaces the initial field
            // type, for example "Linia" for EplLine and "Prostokąt" for EplRectangle.
            input.SelectedFieldType = input.FiledTypes.FirstOrDefault(x => x.Nazwa == fieldType);
        }

        /// <summary>
        /// Configures the sixteen shared elements for EPL and adds nothing else, so the EPL tab
        /// keeps exactly the list built by InitializeGroupTabs.
        /// </summary>
        private TabViewModel InitializeEplTab()
        {
            var result = InitializeGroupTabs(EplTabName,
                out var barcode,
                out var line,
                out var qRcode,
                out var rectangle,
                out var textField,
                out var rpwMetatags,
                out var scdMetatags,
                out var sckMetatags,
                out var rkwzbMetatags,
                out var rkwwMetatags,
                out var rkwzMetatags,
                out var rkweMetatags,
                out var rkwkMetatags,
                out var wewMetatags,
                out var nnrMetatags,
                out var rawCode);

            EplBarcode128(barcode);
            EplQrCode(qRcode);
            EplLine(line);
            EplRectangle(rectangle);
            EplText(textField);
            
            // Each metatag aggregate is bound to one MetaTagDataBase template type, whose Name
            // also replaces the aggregate's title. The "RKW/Zwrotka" aggregate is bound to ZPO,
            // and the same pairing is repeated in InitializeZplTab.
            EplMetatags(rpwMetatags, MetaTagDataBase.etykietaRPW);
            EplMetatags(scdMetatags, MetaTagDataBase.EtykietaSklad_DokumentWSkladzie);
            EplMetatags(sckMetatags, MetaTagDataBase.EtykietaSklad_Karton);
            EplMetatags(rkwzbMetatags, MetaTagDataBase.ZwrotkaRKW_Blank);
            EplMetatags(rkwwMetatags, MetaTagDataBase.WkladkaRKW);
            EplMetatags(rkwzMetatags, MetaTagDataBase.ZPO);
            EplMetatags(rkweMetatags, MetaTagDataBase.etykietaRKW);
            EplMetatags(rkwkMetatags, MetaTagDataBase.kopertaRKW);
            EplMetatags(wewMetatags, MetaTagDataBase.EtykietaEPW);
            EplMetatags(nnrMetatags, MetaTagDataBase.EtykietaNNR);
            EplRawCode(rawCode);

            return result;
        }

        /// <summary>
        /// EPL text element built on the A command. With defaults and comma separators the
        /// parameters read 1,1,0,1,1,1,N, followed by the quoted placeholder Wartosc. The quotes
        /// are separate literal texts, so the value itself is entered without quotes.
        /// </summary>
        private static void EplText(InputAggregateViewModel eplLine)
        {
            SetupField(eplLine, "Pole tekstowe", "Pole tekstowe", EplPrefix, EplSuffix);
            // Order matters because each Add call appends the next parameter. Moving a range or
            // select reorders the printer parameters, not just the on-screen fields.
            eplLine
                .AddText("A")
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X początku pola tekstowego")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y początku pola tekstowego")
                .AddSeparator()
                .AddSelect("0", ["0", "1", "2", "3"], "Kierunek tekstu")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "7"], "Wybór czcionki")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "8"], "Skalowanie szerokości czcionki")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "7", "8", "9"], "Skalowanie wysokości czcionki")
                .AddSeparator()
                .AddSelect("N", ["Y", "N"], "Odwrócenie kolorów")
                .AddSeparator()
                .AddText("\"")
                .AddText("Wartosc", "Tekst/Metatag do wprowadzenia")
                .AddText("\"")
                .AddSeparator(true);
        }

        /// <summary>
        /// Raw-code element: one free text part with a single space as its default, wrapped in the
        /// EPL start and stop strings like every other EPL element.
        /// </summary>
        protected static void EplRawCode(InputAggregateViewModel zplRawCode)
        {
            SetupField(zplRawCode, "Surowy tekst", "Pole tekstowe", EplPrefix, EplSuffix);
            zplRawCode
                .AddText(" ", "Tekst")
                .AddSeparator(true);
        }

        private static void EplBarcode128(InputAggregateViewModel barcodeEpl)
        {
            SetupField(barcodeEpl, "Kod kreskowy - Code 128", "Pole tekstowe", EplPrefix, EplSuffix);
            barcodeEpl
                .AddText("B")
                .AddRange(0, MinPositionRange, MaxPositionRange, "Wsp. X początku pola kodu kreskowego")
                .AddSeparator()
                .AddRange(0, MinPositionRange, MaxPositionRange, "Wsp. Y początku pola kodu kreskowego")
                .AddSeparator()
                .AddSelect("0", ["0", "1", "2", "3"], "Kierunek rysowania kodu kreskowego")
                .AddSeparator()
                .AddText("0")
                .AddSeparator()
                .AddRange(1, MinNarrowCode128Scale, MaxNarrowCode128Scale, "Grubość wąskiej kreski")
                .AddSeparator()
                .AddRange(2, MinWideCode128Scale, MaxWideCode128Scale, "Grubość szerokiej kreski")
                .AddSeparator()
                .AddRange(40, MinBarCodeHeight, MaxBarCodeHeight, "Wysokość słupka kodu kreskowego")
                .AddSeparator()
                .AddSelect("N", ["B", "N"], "Dodawanie podpisu wartości kodu kreskowego")
                .AddSeparator()
                .AddText("\"")
                .AddText("@KodKreskowy@", "Tekst/Metatag do wprowadzenia")
                .AddText("\"")
                .AddSeparator(true);
        }

        /// <summary>
        /// Same parameter layout as EplText. The quoted data part comes from AddFromMetatagDatabase
        /// for the given template type instead of a free text field, so each metatag element offers
        /// only that template's tags.
        /// </summary>
        private static void EplMetatags(InputAggregateViewModel eplMetatags, TemplateTypeModel templateType)
        {
            // The title is rebuilt from the template type's Name, replacing the fixed title set in
            // InitializeGroupTabs.
            SetupField(eplMetatags, $"Metatagi {templateType.Name}", "Pole tekstowe", EplPrefix, EplSuffix);
            eplMetatags
                .AddText("A")
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X, początku pola tekstowego")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y, początku pola tekstowego")
                .AddSeparator()
                .AddSelect("0", ["0", "1", "2", "3"], "Kierunek tekstu")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "7"], "Wybór czcionki")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "8"], "Skalowanie szerokości czcionki")
                .AddSeparator()
                .AddSelect("1", ["1", "2", "3", "4", "5", "6", "7", "8", "9"], "Skalowanie wysokości czcionki")
                .AddSeparator()
                .AddSelect("N", ["Y", "N"], "Odwrócenie kolorów")
                .AddSeparator()
                .AddText("\"")
                .AddFromMetatagDatabase(templateType)
                .AddText("\"")
                .AddSeparator(true);
        }

        /// <summary>
        /// EPL line element. No separator sits between the L literal and the O/W colour select, so
        /// they join into one command word such as LO or LW. Then four comma-separated ranges
        /// follow: X, Y, length and thickness, each defaulting to 1.
        /// </summary>
        private static void EplLine(InputAggregateViewModel eplLine)
        {
            SetupField(eplLine, "Linia", "Linia", EplPrefix, EplSuffix);
            eplLine
                .AddText("L")
                .AddSelect("O", ["O", "W"], "Kolor linii")
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X, początku linii")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y, początku linii")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Długość linii")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Grubość linii")
                .AddSeparator(true);
        }

        /// <summary>
        /// EPL box element on the X command. Its five ranges are start X, start Y, line thickness,
        /// end X and end Y, all 1–32000 with default 1.
        /// </summary>
        private static void EplRectangle(InputAggregateViewModel eplRectangle)
        {
            SetupField(eplRectangle, "Prostokąt", "Prostokąt", EplPrefix, EplSuffix);
            eplRectangle
                .AddText("X")
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X, początku prostokąta")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y, początku prostokąta")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Grubość kreski prostokąta")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X, końca prostokąta")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y, końca prostokąta")
                .AddSeparator(true);
        }

        /// <summary>
        /// EPL QR element on the b command. After X and Y, the literals m, s, e and i are appended
        /// with no separator before their values, so defaults produce pieces like m1, s3, eM and
        /// iA. The standalone Q literal is set off by its own separators.
        /// </summary>
        private static void EplQrCode(InputAggregateViewModel eplQrCode)
        {
            SetupField(eplQrCode, "Kod QR", "Prostokąt", EplPrefix, EplSuffix);
            eplQrCode
                .AddText("b")
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. X, początku pola kodu QR")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Wsp. Y, początku pola kodu QR")
                .AddSeparator()
                .AddText("Q")
                .AddSeparator()
                .AddText("m")
                .AddSelect("1", ["1", "2"], "Model kodu QR")
                .AddSeparator()
                .AddText("s")
                .AddRange(3, MinQRScale, MaxQRScale, "Skala kodu QR")
                .AddSeparator()
                .AddText("e")
                .AddSelect("M", ["L", "M", "Q", "H"], "Stopień korekcji błądów")
                .AddSeparator()
                .AddText("i")
                .AddSelect("A", ["A", "M"], "Tryb wprowadzania danych")
                .AddSeparator()
                .AddText("\"")
                .AddText("@KodKreskowy@", "Tekst/Metatag do wprowadzenia")
                .AddText("\"")
                .AddSeparator(true);
        }

        /// <summary>
        /// Configures the sixteen shared elements for ZPL and adds two more elements after them:
        /// the font element and then the vertical-line element. The ZPL tab therefore has two
        /// entries more than EPL, in that order at the end.
        /// </summary>
        private TabViewModel InitializeZplTab()
        {
            var result = InitializeGroupTabs(ZplTabName,
                out var barcode,
                out var line,
                out var qRcode,
                out var rectangle,
                out var textField,
                out var rpwMetatags,
                out var scdMetatags,
                out var sckMetatags,
                out var rkwzbMetatags,
                out var rkwwMetatags,
                out var rkwzMetatags,
                out var rkweMetatags,
                out var rkwkMetatags,
                out var wewMetatags,
                out var nnrMetatags,
                out var rawCode);

            // Created through CreateInputAggregateViewModel and added before it is configured. It
            // lands right after the raw-code element and ahead of the vertical line.
            var zplFontInputAggregate =
                CreateInputAggregateViewModel("ZplFont", "FormatFont",
                    "ZplFont");
            result.SourceOfControls.Add(zplFontInputAggregate);
            // Made with the parameterless constructor instead of CreateInputAggregateViewModel, so
            // this code sets no icon on it. ZplLineVertical then gives it the vertical-line
            // settings, and it is added only at the very end.
            var textFieldOptions = new InputAggregateViewModel();
            ZplFont(zplFontInputAggregate);
            ZplBarcode128(barcode);
            ZplQrCode(qRcode);
            // The shared "Line" aggregate becomes the horizontal line on this tab. The vertical
            // variant lives in textFieldOptions.
            ZplLineHorizontal(line);
            ZplLineVertical(textFieldOptions);
            ZplRectangle(rectangle);
            ZplText(textField);
            ZplMetatags(rpwMetatags, MetaTagDataBase.etykietaRPW);
            ZplMetatags(scdMetatags, MetaTagDataBase.EtykietaSklad_DokumentWSkladzie);
            ZplMetatags(sckMetatags, MetaTagDataBase.EtykietaSklad_Karton);
            ZplMetatags(rkwzbMetatags, MetaTagDataBase.ZwrotkaRKW_Blank);
            ZplMetatags(rkwwMetatags, MetaTagDataBase.WkladkaRKW);
            ZplMetatags(rkwzMetatags, MetaTagDataBase.ZPO);
            ZplMetatags(rkweMetatags, MetaTagDataBase.etykietaRKW);
            ZplMetatags(rkwkMetatags, MetaTagDataBase.kopertaRKW);
            ZplMetatags(wewMetatags, MetaTagDataBase.EtykietaEPW);
            ZplMetatags(nnrMetatags, MetaTagDataBase.EtykietaNNR);
            ZplRawCode(rawCode);

            // Added after all configuration, so it is the last control in the ZPL tab.
            result.SourceOfControls.Add(textFieldOptions);

            return result;
        }

        private static void ZplFont(InputAggregateViewModel zplLine)
        {
            SetupField(zplLine, "ZPL Font", "Pole tekstowe", ZplPrefix, ZplSuffix);
            zplLine
                .AddSeparator(true)
                .AddText("@ZPLFont@", "ZPL Font")
                .AddSeparator(true);
        }

        /// <summary>
        /// ZPL counterpart of EplRawCode: a single free text part with a single space as its
        /// default, wrapped in ^XA and ^XZ.
        /// </summary>
        protected static void ZplRawCode(InputAggregateViewModel zplRawCode)
        {
            SetupField(zplRawCode, "Surowy tekst", "Pole tekstowe", ZplPrefix, ZplSuffix);
            zplRawCode
                .AddText(" ", "Tekst")
                .AddSeparator(true);
        }

        /// <summary>
        /// ZPL text element. ^A is followed directly by the font letter and the orientation with no
        /// separator, so defaults give ^AAN,10,10. The ^FD literal, the Tresc text field and ^FS
        /// follow, with AddSeparator(true) between those parts. The chain starts with
        /// Wspolrzedne(false), as ZplMetatags does, while the graphic and barcode elements call it
        /// without an argument.
        /// </summary>
        private static void ZplText(InputAggregateViewModel zplLine)
        {
            SetupField(zplLine, "Pole tekstowe", "Pole tekstowe", ZplPrefix, ZplSuffix);
            zplLine
                .Wspolrzedne(false)
                .AddText("^A")
                .AddSelect("A", ["A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "R", "S", "T", "U", "W", "X", "Y", "Z", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0"], "Czcionka", "Nazwa czcionki dostępnej w drukarce (dopuszczalne znaki to litery od A do Z oraz cyfry od 0 do 9).")
                .AddSelect("N", ["N", "R", "I", "B"], "Orientacja czcionki", "Orientacja czcionki: N = normalna, R = obrócona o 90° w prawo, I = obrócona o 180°, B = obrócona o 90° w lewo")
                .AddSeparator()
                .AddRange(10, MinPositionRange, MaxPositionRange, "Wysokość", "Wysokość znaków (w punktach)")
                .AddSeparator()
                .AddRange(10, MinPositionRange, MaxPositionRange, "Szerokość", "Szerokość znaku (w punktach)")
                .AddSeparator(true)
                .AddText("^FD")
                .AddText("Tresc", "Treść Tekstu")
                .AddSeparator(true)
                .AddText("^FS")
                .AddSeparator(true);
        }

        /// <summary>
        /// Horizontal line drawn as a ^GB graphic box. The length goes in the width slot and the
        /// height slot is a fixed literal 0. Then come thickness, the B/W colour and a fixed 0
        /// rounding, so defaults read ^GB200,0,1,B,0.
        /// </summary>
        private static void ZplLineHorizontal(InputAggregateViewModel zplLine)
        {
            SetupField(zplLine, "Linia pozioma", "Linia", ZplPrefix, ZplSuffix);
            zplLine
                .Wspolrzedne()
                .AddText("^GB")
                .AddRange(200, MinPositionRange, MaxPositionRange, "Długość linii")
                .AddSeparator()
                .AddText("0")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Grubość linii")
                .AddSeparator()
                .AddSelect("B", ["B", "W"], "Kolor linii")
                .AddSeparator()
                .AddText("0")
                .AddSeparator(true);
        }

        /// <summary>
        /// Mirror of ZplLineHorizontal. The fixed 0 moves to the width slot and the length range
        /// moves to the height slot, so defaults read ^GB0,200,1,B,0.
        /// </summary>
        private static void ZplLineVertical(InputAggregateViewModel zplLine)
        {
            SetupField(zplLine, "Linia pionowa", "Linia", ZplPrefix, ZplSuffix);
            zplLine
                .Wspolrzedne()
                .AddText("^GB")
                .AddText("0")
                .AddSeparator()
                .AddRange(200, MinPositionRange, MaxPositionRange, "Długość linii")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Grubość linii")
                .AddSeparator()
                .AddSelect("B", ["B", "W"], "Kolor linii")
                .AddSeparator()
                .AddText("0")
                .AddSeparator(true);
        }

        /// <summary>
        /// Full ^GB box with editable width and height (default 200), thickness, colour and a
        /// corner-rounding range of 1–8. The title spells out the w,h,t,c,r parameter order that
        /// the chain follows.
        /// </summary>
        private static void ZplRectangle(InputAggregateViewModel zplLine)
        {
            SetupField(zplLine, "Kwadrat ^GBw,h,t,c,r Graphic Box", "Prostokąt", ZplPrefix,
                ZplSuffix);
            zplLine
                .Wspolrzedne()
                .AddText("^GB")
                .AddRange(200, MinPositionRange, MaxPositionRange, "Szerokość (w)")
                .AddSeparator()
                .AddRange(200, MinPositionRange, MaxPositionRange, "Wysokość (h)")
                .AddSeparator()
                .AddRange(1, MinPositionRange, MaxPositionRange, "Grubość linii (t)")
                .AddSeparator()
                .AddSelect("B", ["B", "W"], "Kolor linii (c)")
                .AddSeparator()
                .AddRange(0, 1, 8, "Zaokrąglenie rogów. 0 - 8 (r)")
                .AddSeparator(true);
        }

        private static void ZplQrCode(InputAggregateViewModel qRcodeZpl)
        {
            SetupField(qRcodeZpl, "Kod QR ^BQa,b,c,d,e", "Kod QR", ZplPrefix, ZplSuffix);
            qRcodeZpl
                .Wspolrzedne()
                .AddText("^BQ")
                .AddSelect("N", ["N", "Y", "R", "I", "B"], "Orientacja pola (a)", "Orientacja kodu (powinno być zawsze N), ustawienie ^FW jest ignorowane.")
                .AddSeparator()
                .AddSelect("2", ["1", "2"], "Model (b)", "Model kodu QR. Dopuszczalne wartości to: 1 (model oryginalny), 2 (model rozszerzony – zalecany). Domyślnie: 2")
                .AddSeparator()
                .AddRange(1, 1, 10, "Współczynnik powiększenia (c)", "Współczynnik powiększenia. Domyślnie: 1 dla drukarek 150 dpi\n2 dla drukarek 200 dpi\n3 dla drukarek 300 dpi\n6 dla drukarek 600 dpi")
                .AddSeparator()
                .AddSelect("H", ["L", "M", "Q", "H"], "Korekcja błędów", "Korekcja błędów (d). H = ultra-wysoki poziom niezawodności,\nQ = wysoki poziom niezawodności,\nM = standardowy poziom niezawodności, L = wysoka gęstość.\nDomyślnie: Q = jeżeli pusto, M = niepoprawne wartości")
                .AddSeparator()
                .AddRange(7, 0, 7, "Wartość maski (e)", "Wartość maski: wartości od 0 do 7, domyślnie 7")
                .Add_FD_FS("@KodKreskowy@", "Wartość", "Wartość kodu kreskowego domyślnie metatag");
        }

        private static void ZplBarcode128(InputAggregateViewModel barcodeZpl)
        {
            SetupField(barcodeZpl, "Kod kreskowy - Code 128 (podtypy A, B, C) ^BCo,h,f,g,e,m",
                "Kod kreskowy", ZplPrefix, ZplSuffix);
            barcodeZpl
                .Wspolrzedne()
                .AddText("^BC")
                .AddSelect("N", ["N", "Y", "R", "I", "B"], "Orientacja kodu (o)",
                    "Orientacja Kodu: N = normalna, R = obrócona o 90° w prawo, I = obrócona o 180°, B = obrócona o 90° w lewo\n(Domyślnie: wartość ustawione komendą ^FW)")
                .AddSeparator()
                .AddRange(100, MinPositionRange, MaxBarCodeHeight, "Wysokość kodu (h)",
                    "Wysokość kodu (w punktach). Domyślnie: wartość ustawiona komendą ^BY")
                .AddSeparator()
                .AddSelect("Y", ["Y", "N"], "Drukuj linię interpretacji (f)",
                    "Drukuj linię interpretacji: Domyślnie Y\nLinię interpretacji można wydrukować w dowolnej czcionce, umieszczając polecenie czcionki przed poleceniem kodu kreskowego.")
                .AddSeparator()
                .AddSelect("N", ["Y", "N"], "Drukuj linię interpretacji powyżej kodu (g)",
                    "Drukuj linię interpretacji poniżej kodu: Domyślnie N")
                .AddSeparator()
                .AddSelect("N", ["Y", "N"], "Cyfra kontrolna UCC (e)",
                    "Cyfra kontrolna UCC. Cyfra kontrolna Mod 103 jest zawsze obecna. Nie można jej włączyć ani wyłączyć.\nMod 10 i 103 pojawiają się razem z włączonym e. Domyślnie N")
                .AddSeparator()
                .AddSelect("N", ["N", "U", "A", "D"], "Tryb (m)",
                    "N = brak wybranego trybu\nU = tryb UCC Case\n• cyfry powyżej 19 w ^FD lub ^SN są ignorowane.\n• Jeżeli w ^FD lub ^SN jest mniej cyft niż 19, dodawane są zera z prawej strony, aby suma cyfr wynosiła 19. Powoduje to powstanie nieprawidłowej linii interpretacji.\nA = tryb automatyczny\nAnalizuje on wysłane dane i automatycznie ustala najlepszą metodę kompresji. Pełny zestaw znaków ASCII może być używany w instrukcji ^FD\n— drukarka ustala, kiedy przesunąć podzbiory. Ciąg czterech lub więcej cyfr powoduje automatyczne przesunięcie do podzbioru C.\nD = tryb UCC/EAN (oprogramowanie układowe x.11.x i nowsze)\nUmożliwia to obsługę UCC/EAN z i bez powiązanych identyfikatorów aplikacji. Kod zaczyna się w odpowiednim podzbiorze, po którym następuje FNC1, aby wskazać kod kreskowy UCC/EAN 128.Drukarka automatycznie usuwa nawiasy i spacje w celu kodowania, ale drukuje je w części czytelnej dla człowieka.\nDrukarka automatycznie określa, czy wymagana jest cyfra kontrolna, oblicza ją i drukuje. Automatycznie zmienia rozmiar części czytelnej dla człowieka.\nDomyślnie: N")
                .Add_FD_FS("@KodKreskowy@", "Wartość", "Wartość kodu kreskowego domyślnie metatag");
        }

        /// <summary>
        /// Same layout as ZplText, with the same Wspolrzedne(false) start, glued ^A font and
        /// orientation, and 10-point height and width defaults. Between ^FD and ^FS, the data part
        /// comes from AddFromMetatagDatabase for the given template type, replacing the free Tresc
        /// field.
        /// </summary>
        private static void ZplMetatags(InputAggregateViewModel metatags, TemplateTypeModel templateType)
        {
            // Title taken from the template type's Name, matching EplMetatags, so the same
            // template gets the same element title in both tabs.
            SetupField(metatags, $"Metatagi {templateType.Name}", "Pole tekstowe", ZplPrefix, ZplSuffix);
            metatags
                .Wspolrzedne(false)
                .AddText("^A")
                .AddSelect("A", ["A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "R", "S", "T", "U", "W", "X", "Y", "Z", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0"], "Czcionka", "Nazwa czcionki dostępnej w drukarce (dopuszczalne znaki to litery od A do Z oraz cyfry od 0 do 9).")
                .AddSelect("N", ["N", "R", "I", "B"], "Orientacja czcionki", "Orientacja czcionki: N = normalna, R = obrócona o 90° w prawo, I = obrócona o 180°, B = obrócona o 90° w lewo")
                .AddSeparator()
                .AddRange(10, MinPositionRange, MaxPositionRange, "Wysokość pojedynczego znaku (w punktach)")
                .AddSeparator()
                .AddRange(10, MinPositionRange, MaxPositionRange, "Szerokość pojedynczego znaku (w punktach)")
                .AddSeparator(true)
                .AddText("^FD")
                .AddFromMetatagDatabase(templateType)
                .AddText("^FS")
                .AddSeparator(true);
        }
    }
}
