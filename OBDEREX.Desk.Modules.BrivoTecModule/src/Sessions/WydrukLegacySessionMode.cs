/*
 * Base for session modes that print incoming-correspondence labels on a raw printer. Run checks
 * the start arguments, keeps the token, URL and proxy in protected properties, and then calls
 * Drukuj. Drukuj reads the default printer and print mode from the printer provider and asks the
 * derived class for the label payload through GetWydruk. It then sends that payload unchanged to
 * the printer. Failed checks are logged and reported through the message group client, and the
 * method returns instead of throwing. Derived classes supply Name and GetWydruk and may override
 * Dispose(bool).
 */
using BRIVOTEC.Desktop.Common;
using BRIVOTEC.Desktop.Common.Extensions;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using QUADARIO.Module.Common.Models;
using Serilog;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Models.Enums;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
    using QUADARIO.Module.Common.Models;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Abstrakcja Trybu Sesji dla wydruku legacy
    /// </summary>
    public abstract class WydrukLegacySessionMode : ISessionMode, IDisposable
    {
        /// <summary>
        /// Nazwa Trybu Sesji dla wydruku legacy
        /// </summary>
        public abstract string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Pobranie wydruku legacy
        /// </summary>
        protected abstract Task<WydrukKorespondencjiPrzychodzacejResponse> GetWydruk(WydrukKorespondencjiPrzychodzacejRequest request);

        /// <summary>
        /// The five dependencies are get-only and assigned once in the constructor, so they stay
        /// the same for the life of the mode.
        /// </summary>
        protected IPrinterProvider PrinterProvider
        {
            get;
        }

        protected ILogger Logger
        {
            get;
        }

        protected IMessageGroupClient MessageGroupClient { 
            get; 
        }

        protected IIceApiIntegration IceApiIntegration {get; 
        }

        protected IPrinterManager PrinterManager { get; 
        }

        /// <summary>
        /// Serwer Proxy
        /// </summary>
        protected string Proxy { get; set; }

        /// <summary>
        /// Adres URL serwera BRIVOTEC
        /// </summary>
        protected string Url { get; set; }

        /// <summary>
        /// Token użytkownika
        /// </summary>
        protected string Token { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        protected WydrukLegacySessionMode(
            IPrinterProvider printerProvider, 
            ILogger logger,
            IMessageGroupClient messageGroupClient,
            IIceApiIntegration iceApiIntegration,
            IPrinterManager printerManager
            )
        {
            // Each dependency is rejected at construction when null, so later members use them
            // without null checks.
            PrinterProvider = printerProvider ?? throw new ArgumentNullException(nameof(printerProvider));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
            IceApiIntegration = iceApiIntegration ?? throw new ArgumentNullException(nameof(iceApiIntegration));
            PrinterManager = printerManager ?? throw new ArgumentNullException(nameof(printerManager));
        }

        ///<inheritdoc cref="ISessionMode.Run(Models.ArgumentyStartuResponse, CancellationToken)"/>
        public async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            if (startArgs == null)
                throw new ArgumentNullException(nameof(startArgs));

            // Values are stored before validation in protected properties, so the error logs in
            // Drukuj and derived classes can read them.
            Token = startArgs.Token;
            Url = startArgs.Url;
            Proxy = startArgs.Proxy;

            // Only Token and Url are required; Proxy may be null or empty.
            if (string.IsNullOrEmpty(Token) ||  string.IsNullOrEmpty(Url))
            {
                Logger.Error(
                    "Nieprawidłowe argumenty startu {Arguments}",
                    startArgs);

                // The error is reported with EzdSystemType.Null, and nothing is requested or
                // printed.
                await MessageGroupClient.SendErrorAsync(
                    Name,
                    $"Nieprawidłowe argumenty startu {startArgs}",
                    EzdSystemType.Null);

                return;
            }

            // Printing starts only once both required values are present.
            await Drukuj();
        }

        /// <summary>
        /// <inheritdoc cref="ISessionMode.Run(Models.ArgumentyStartuResponse, CancellationToken)"/>
        /// </summary>
        private async Task Drukuj()
        {
            string nazwaDrukarki = await PrinterProvider.GetDomyslnaDrukarka();

            // A null, empty or whitespace-only name counts as missing, for example "  " trims to
            // "".
            if (string.IsNullOrEmpty(nazwaDrukarki?.Trim() ?? string.Empty))
            {
                Logger.Error(
                    "Brak domyślnej drukarki ustawionej. {NazwaDrukarki} {Name}",
                    nazwaDrukarki,
                    Name);

                await MessageGroupClient.SendErrorAsync(
                    Name,
                    "Brak domyślnej drukarki prosze ustawić w ustawieniach aplikacji.",
                    EzdSystemType.Null);

                return;
            }

            // The print mode string decides which format the request asks for and which label
            // specification parses the RPW numbers below.
            string trybWydruku = await PrinterProvider.GetTrybWydruku();

            Logger.Information(
                "Pobrano domyślną drukarkę z ustawień. {NazwaDrukarki} {Name} {TrybWydruku}",
                nazwaDrukarki,
                Name,
                trybWydruku);

            // The request carries the user token and the print mode, so the payload comes back in
            // the printer's format.
            WydrukKorespondencjiPrzychodzacejRequest request = new(Token, trybWydruku);

            Logger.Verbose(
                "Wydruk request {Request}",
                request);

            // The payload comes from the subclass, and a null result is treated as no response
            // from the server.
            WydrukKorespondencjiPrzychodzacejResponse response = (await GetWydruk(request));

            if (response is null)
            {
                Logger.Error(
                    "Brak odpowiedzi z systemu BRIVOTEC {Url} {Proxy} {Request}",
                    Url, Proxy, request);

                await MessageGroupClient.SendErrorAsync(Name, "Brak odpowiedzi z systemu BRIVOTEC",
                    EzdSystemType.Null, request.ToString());

                return;
            }

            Logger.Verbose(
                "Wydruk response {Request}",
                response);

            // rpw stays null for any mode other than ZPL or EPL, but the raw print below still
            // runs, and the count then falls back to 0.
            var rpw = null as IEnumerable<string>;

            // PDF is rejected only after GetWydruk has already been called, so a PDF setting still
            // costs a server round trip.
            if (trybWydruku == ObslugaWydrukow.WYDRUK_PDF)
            {
                Logger.Error(
                    "Nieobsługiwany tryb wydruku BRIVOTEC {Url} {Proxy} {Request} {TrybWydruku}", 
                    Url, Proxy, request, trybWydruku);

                await MessageGroupClient.SendErrorAsync(Name, "Nieobsługiwany tryb wydruku systemu BRIVOTEC",
                    EzdSystemType.Null, request.ToString());

                return;
            }

            // ZPL and EPL differ here only in the specification type used to pull RPW numbers out
            // of the labels.
            if (trybWydruku == ObslugaWydrukow.WYDRUK_ZPL)
            {
                rpw = GenerujRpwZpl(response);
            }

            if (trybWydruku == ObslugaWydrukow.WYDRUK_EPL)
            {
                rpw = GenerujRpwEpl(response);
            }

            // The raw payload is EtykietyXml as received, and the RPW list only feeds the count in
            // the message. The returned bool picks the success or the error branch.
            if (await PrinterManager.WydrukTypuRaw(response.EtykietyXml, nazwaDrukarki, trybWydruku))
            {
                // The lazy sequence is enumerated here, after printing; for example, three RPW
                // numbers found give a count of 3.
                int rpwCount = rpw?.Count() ?? 0;

                Logger.Information(
                    "Wydrukowano rpw {LabelCount}",
                    rpwCount);

                // Format arguments fill the template in order: printer name, RPW count, print
                // mode.
                await MessageGroupClient.SendInformationAsync(
                    Name,
                    string.Format(
                        OpisyLogow.CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_OK, 
                        nazwaDrukarki,
                        rpwCount,
                        trybWydruku),
                   EzdSystemType.Null);
            }
            else
            {
                // The text serves Serilog as a message template with the printer name as its
                // single property. For the user message, the {Drukarka} placeholder is replaced by
                // string substitution instead.
                Logger.Error(
                    OpisyLogow.CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_BLAD_T,
                    nazwaDrukarki);

                await MessageGroupClient.SendErrorAsync(Name,
                    OpisyLogow.CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_BLAD_T.Replace("{Drukarka}", nazwaDrukarki),
                    EzdSystemType.Null);
            }

        }
        /// <summary>
        /// Extracts RPW numbers from the label payload using the EPL specification. response is
        /// never null here because Drukuj returns earlier on a null response.
        /// </summary>
        private static IEnumerable<string> GenerujRpwEpl(

           WydrukKorespondencjiPrzychodzacejResponse response

            )
        {
            return response.
                    EtykietyXml.
                        PobierzNumeryRPWZSpecyfikacjiEtykiet<EPLLabelSpecification>();
        }
        /// <summary>
        /// Same extraction as GenerujRpwEpl, but with the ZPL label specification.
        /// </summary>
        private static IEnumerable<string> GenerujRpwZpl(

            WydrukKorespondencjiPrzychodzacejResponse response

            )
        {
            return response.
                    EtykietyXml.              
                        PobierzNumeryRPWZSpecyfikacjiEtykiet<ZPLLabelSpecification>();
        }

        /// <inheritdoc cref="System.IDisposable.Dispose()"/>
        protected virtual void Dispose(bool disposing)
        {

        }

        /// <inheritdoc cref="System.IDisposable.Dispose()"/>
        public void Dispose()
        {
            // The base Dispose(bool) holds no resources, so disposing does nothing unless a
            // subclass overrides it.
            Dispose(disposing: true);
            // Skips finalization after explicit disposal, in case a derived class adds a
            // finalizer.
            GC.SuppressFinalize(this);
        }
    }
}
