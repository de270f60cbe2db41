/*
 * Runs a print session in which each required input is fetched in turn: template, print mode,
 * default printer and print data. If any of them is empty or null, the session logs an error,
 * sends an error message to the group client and stops. Next, EPL or ZPL specific tags are added,
 * the template is filled through MetaTagTool, and the labels are printed in the configured code
 * page. The printed count is then reported. Subclasses supply the settings key, template key, name
 * and print kind; the remaining steps come from inherited members.
 */
#nullable disable
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using QUADARIO.Module.Common.Models;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using System.Collections.Concurrent;
using System;
using System.Threading.Channels;
using System.Dynamic;
using BRIVOTEC.Desktop.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Common.Settings;
using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public abstract class WydrukUpdatedSessionMode : WydrukNowySessionMode
    {
        protected WydrukUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient) { }

        /// <summary>
        /// The short id, taken from the first 8 characters of a GUID, appears only in the error
        /// logs. The print mode is worked out from the template text, so the template must be
        /// fetched before the mode.
        /// </summary>
        public override async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {

            var id = Guid.NewGuid().ToString().Substring(0, 8);          
            var operand = PrzygotujOperand(startArgs);          
            var templateData = await PrinterProvider.GetPlikSzablonu(KluczUstawien, KluczSzablonu);
            if (string.IsNullOrEmpty(templateData))
            {                
                Logger.Error("{Operand} | Błąd pobierania pliku szablonu {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania pliku szablonu", EzdSystemType.None);
                return;
            }            
            Logger.Verbose("{Operand} | Plik szablonu - OK", operand);
            var trybWydruku = OkreslTrybWydruku(templateData);
            if (string.IsNullOrEmpty(trybWydruku))
            {
                Logger.Error("{Operand} | Błąd pobierania trybu wydruku {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania trybu wydruku", EzdSystemType.None);
                return;
            }
            Logger.Verbose("{Operand} | Tryb wydruku - OK {Tryb}", operand, trybWydruku);          
            var printer = await PrinterProvider.GetDomyslnaDrukarka();
            if (string.IsNullOrEmpty(printer))
            {                
                Logger.Error("{Operand} | Błąd pobierania drukarki {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Błąd pobierania drukarki", EzdSystemType.None);
                return;
            }
            // PobierzDaneWydrukow throws, rather than returning null, when the arguments or the
            // response data are missing. Run does not catch that exception, so it leaves Run
            // without an error message to the group client. The check here only stops an empty
            // list.
            var wydruki = await PobierzDaneWydrukow(startArgs);
            if (wydruki == null || !wydruki.Any())
            {
                Logger.Error("{Operand} | Brak danych wydruków {Id}", operand, id);
                await _messageGroupClient.SendErrorAsync("Brak danych wydruków", EzdSystemType.None);
                return;
            }
            // string.Equals compares ordinally and is case-sensitive. Only the exact values "EPL"
            // and "ZPL" get extra tags; any other non-empty mode goes straight to filling the
            // template.
            if (trybWydruku.Equals("EPL"))
            {
                Logger.Verbose("{Operand} | EPL - wprowadzanie tagów wymiarów etykiety", operand);
                await DodajInformacjeWymiarowEPL(wydruki);                
            }
            if (trybWydruku.Equals("ZPL"))
            {
                Logger.Verbose("{Operand} | ZPL - wprowadzenie tagu czcionki", operand);
                await UstawCzcionkeZPL(wydruki);
            }
            Logger.Verbose("{Operand} | Przygotowywanie wydruków ", operand);
            var printings = MetaTagTool.HandleMetatagsFromTemplateFile(wydruki, templateData);
            Logger.Verbose("{Operand} | Przygotowano", operand);            
            var encoding = await PrinterProvider.GetStronaKodowa();
            // Only printing and the success message are guarded. A failure is logged and sent to
            // the group client together with the exception and WydrukRodzaj.
            try
            {
                Logger.Information("{Operand} | Drukowanie etykiet w sesji", operand);
                DrukujEtykiety(printings, printer, encoding, "");
                Logger.Information("{Operand} | Wydrukowano etykiety", operand);
                await _messageGroupClient.SendInformationAsync($"Wydrukowano etykiety w ilosci {printings.Count}", WydrukRodzaj, EzdSystemType.None);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "{Operand} | wystąpił problem z wydrukowaniem etykiet", operand);
                await _messageGroupClient.SendErrorAsync(ex, "Błąd wykonywania wydruków", WydrukRodzaj, EzdSystemType.None);
            }
        }

        /// <summary>
        /// Builds the request from the start token and operation kind and queries the integration
        /// with the start URL and proxy. The list is returned as received, empty or not. A null
        /// startArgs or null response data raise ArgumentNullException. Every exception is written
        /// to the console and rethrown with its original stack.
        /// </summary>
        private async Task<List<Dictionary<string, string>>> PobierzDaneWydrukow(ArgumentyStartuResponse startArgs)
        {
            try
            {
                if (startArgs == null)
                {
                    throw new ArgumentNullException(nameof(startArgs));
                }

                var request = new WydrukDaneRequest(startArgs.Token, startArgs.RodzajOperacji);
                var response = await IceIntegration.PobierzDaneWydrukow(request, startArgs.Url, startArgs.Proxy);
                if (response.Wydruki != null)
                {
                    return response.Wydruki;
                }
                throw new ArgumentNullException(nameof(response));
            }
            catch (Exception ex)
            { 
                Console.WriteLine(ex);
                throw;    
            }
        }
    }
}
