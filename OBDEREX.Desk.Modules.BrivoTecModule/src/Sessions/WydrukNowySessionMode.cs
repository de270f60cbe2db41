/*
 * Serves as the base for label-printing session modes: derived classes supply Run, the print kind
 * and the template and settings keys, while this class holds the shared services and helpers. Two
 * helpers add entries to lists of metatag dictionaries: a ZPL font entry, or EPL label width and
 * height. Each helper queries the printer provider once and writes the same values into every
 * dictionary. DrukujEtykiety checks its inputs and then sends each label text to the label printer
 * service in list order, logging every outcome under an operand built by PrzygotujOperand.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using QUADARIO.Module.Common.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    /// <summary>
    /// Bazowa sesja zajmująca się obsługą pojedynczego wyruku etykiety. 
    /// </summary>
    public abstract class WydrukNowySessionMode : ISessionMode, IDisposable
    {
        protected readonly IMetaTagDataBase Database;
        protected readonly IPrinterProvider PrinterProvider;
        protected readonly IIceApiIntegration IceIntegration;
        protected readonly ILogger Logger;
        protected readonly ILabelPrinterService PrinterService;
        protected readonly IMessageGroupClient _messageGroupClient;
        protected readonly IMetatagApplierTool MetaTagTool;
        /// <summary>
        /// Keys added to each metatag dictionary by the EPL and ZPL helpers; because they are added
        /// with Dictionary.Add, a dictionary that already holds one of them makes the helper throw.
        /// </summary>
        protected const string EPLSzerokosc = "EPLSzerokosc";
        protected const string EPLWysokosc = "EPLWysokosc";
        protected const string ZPLFont = "ZPLFont";
        /// <summary>
        /// Font values written under ZPLFont; which one is used depends only on the provider's
        /// bitmap-font answer.
        /// </summary>
        protected const string standardFont = "^CF0,20";
        protected const string bitmapFont = "^CFD,20";

        /// <inheritdoc/>
        public abstract string Name { get; set; }
        /// <summary>
        /// Rodzaj wydruku
        /// </summary>
        public abstract string WydrukRodzaj { get; protected set; }
        /// <summary>
        /// Klucz szablonu wykorzystywany do pobrania od ICE'a szablony do wydruku
        /// </summary>
        public abstract string KluczSzablonu { get; protected set; }
        /// <summary>
        /// Klucz ustawień wykorzystywany do pobrania od ICE'a ustawień dla drukarki
        /// </summary>
        public abstract string KluczUstawien { get; protected set; }

        protected WydrukNowySessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, IMessageGroupClient messageGroupClient)
        {
            // Every dependency is required, so a null argument fails construction at once rather
            // than at the first print.
            Database = database ?? throw new ArgumentNullException(nameof(database));
            PrinterProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            IceIntegration = iceIntegration ?? throw new ArgumentNullException(nameof(iceIntegration));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            MetaTagTool = metaTagTool ?? throw new ArgumentNullException(nameof(metaTagTool));
            PrinterService = printerService ?? throw new ArgumentNullException(nameof(printerService));
            _messageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        }

        /// <inheritdoc/>
        public abstract Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default);

        /// <summary>
        /// Generuje i ustala czcionki do użycia podczas wydruku etykiet w języku ZPL.
        /// </summary>
        /// <param name="klucze">Klucze metatagów, zawierające dane.</param>
        public virtual async Task UstawCzcionkeZPL(List<Dictionary<string, string>> klucze)
        {
            // The provider is asked once, before the loop, so all dictionaries get the same font
            // even when the list is empty.
            bool bitmapa = await PrinterProvider.CzyCzcionkaZPLBitmap();
            foreach (Dictionary<string, string> metatagi in klucze)
            {
                if (bitmapa)
                {
                    // Add throws ArgumentException if ZPLFont is already present, so running this
                    // twice on the same dictionaries fails.
                    metatagi.Add(ZPLFont, bitmapFont);
                }
                else
                {
                    metatagi.Add(ZPLFont, standardFont);
                }
            }
        }

        /// <summary>
        /// Dodaje wymagane informacje do wydruku etykiet w języku EPL. Chodzi o ustalenie rozmiarów etykiety
        /// </summary>
        /// <param name="klucze">Klucze metatagów, zawierające dane.</param>
        public virtual async Task DodajInformacjeWymiarowEPL(List<Dictionary<string, string>> klucze)
        {
            int rozdzielczosc, szerokosc, wysokosc;
            // Resolution is read first because the local PrzeliczSkale function captures it for
            // both dimension conversions.
            rozdzielczosc = await PrinterProvider.PobierzRozdzielczoscEtykiety();

            // Divides by 25.4 and multiplies by the resolution, then floors: a width of 50 at
            // resolution 203 gives 50 / 25.4 ≈ 1.9685, times 203 ≈ 399.6, floored to 399.
            int PrzeliczSkale(int wartosc)
                => (int)Math.Floor((wartosc / 25.4) * rozdzielczosc); //ustalenie skali na podstawie rozdzielczości drukarki i wymiarów papieru

            szerokosc = PrzeliczSkale(await PrinterProvider.PobierzSzerokoscEtykiety());
            wysokosc = PrzeliczSkale(await PrinterProvider.PobierzWysokoscEtykiety());

            // Both dimensions are computed once and written as decimal strings into every
            // dictionary; an existing EPLSzerokosc or EPLWysokosc key makes Add throw.
            foreach (Dictionary<string, string> metatagi in klucze)
            {
                metatagi.Add(EPLSzerokosc, $"{szerokosc}");
                metatagi.Add(EPLWysokosc, $"{wysokosc}");
            }
        }

        protected string OkreslTrybWydruku(string nazwaPlikuSzablonu)
        {
            try
            {
                return new System.IO.FileInfo(nazwaPlikuSzablonu).Name.Split("@")[0];
            }
            catch (Exception)
            {
                // Any failure, such as FileInfo rejecting a null or empty name, gives an empty
                // string instead of an exception.
                return $"{string.Empty}";
            }
        }

        /// <summary>
        /// Metoda zwracająca sformatowany operand do logowania
        /// </summary>
        /// <param name="startArgs">Argumenty startu sesji</param>
        /// <returns>Operand, który jest już sformatowany do odpowiedniego formatu</returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected string PrzygotujOperand(ArgumentyStartuResponse startArgs)
        {
            if (startArgs is null)
            {
                throw new ArgumentNullException(nameof(startArgs));
            }
            // Joins the instance id and URL with "::", appends "***", then adds WydrukRodzaj after
            // a pipe.
            return $"{startArgs.FileMonitorIdInstancji}::{startArgs.Url}::*** | {WydrukRodzaj}";
        }

        /// <summary>
        /// Override point for derived sessions to release their own resources; the base has nothing
        /// to free.
        /// </summary>
        protected virtual void Dispose(bool disposing) {}

        /// <summary>
        /// Metoda wydruku etykiet na podanej drukarce.
        /// </summary>
        /// <param name="printings">Tablica zawierająca wydruki</param>
        /// <param name="printer">Drukarka na które wykonywany jest wydruk</param>
        /// <param name="operand">Operand, potrzebny do zapisania na logach co wydrukowało daną funkcję</param>
        public virtual void DrukujEtykiety(List<string> printings, string printer, string codePage, string operand = "")
        {
            Logger.Information("{Operand} | Drukowanie etykiet | Rozpoczęcie drukowania", operand);
            // The whole list is checked before anything is sent, so one null or empty entry stops
            // the run with nothing printed. An empty list passes and prints nothing.
            if (printings is null || printings.Any(x => string.IsNullOrEmpty(x)))
            {
                Logger.Error("{Operand} | Drukowanie etykiet | Brak danych wydruków", operand);
                throw new ArgumentNullException(nameof(printings));
            }

            if (printer is null)
            {
                Logger.Error("{Operand} | Drukowanie etykiet | Brak ustawionej drukarki w systemie", operand);
                throw new ArgumentNullException(nameof(printer));
            }

            if (codePage is null)
            {
                Logger.Error("{Operand} | Drukowanie etykiet | Nieokreślona strona kodowa w ustawieniach", operand);
                throw new ArgumentNullException(nameof(codePage));
            }

            int ilosc = printings.Count;
            // A failed label is only logged and the loop continues. The caller gets no return
            // value or exception telling which labels failed.
            foreach (string data in printings)
            {
                // IndexOf gives a zero-based position, so the first label is logged as 0 of the
                // count.
                int index = printings.IndexOf(data);//miejsce w kolejce wydruku
                Logger.Information("{Operand} | Drukowanie etykiet | Rozpoczęto drukowanie - {Index} z {Ilosc} na {Printer}", operand, index, ilosc, printer);
                // Each label's raw text goes straight to the printer service together with the
                // code page checked above.
                if (PrinterService.PrintLabelFromRawText(printer, data, codePage))
                {
                    Logger.Verbose("{Operand} | Drukowanie etykiet | Wydrukowano etykietę ({Index} z {Ilosc}) na drukarce {Printer}", operand, index, ilosc, printer);
                }
                else
                {
                    Logger.Error("{Operand} | Drukowanie etykiet | Niepowodzenie wydruku etykiety ({Index} z {Ilosc}) na drukarce {Printer}", operand, index, ilosc, printer);
                }
                Logger.Information("");
            }
        }

        public void Dispose()
        {
            // Calls the overridable hook with disposing set to true, then suppresses finalization
            // as the standard dispose pattern requires.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
