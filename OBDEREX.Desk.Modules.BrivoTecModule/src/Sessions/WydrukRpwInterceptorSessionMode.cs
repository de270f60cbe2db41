/*
 * An RPW session mode built on WydrukInterceptorSessionMode that uses the same name, kind and keys
 * as WydrukRPWUpdatedSessionMode. It overrides PobierzDaneWydrukuEzd to fetch print data through
 * IceIntegration.WydrukKorespondencjiPrzychodzacej, using the URL and proxy carried in the start
 * arguments. The response is returned as it arrives. A missing or empty label list only logs a
 * warning, and any exception is logged and then rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRpwInterceptorSessionMode : WydrukInterceptorSessionMode
    {
        public override string Name { get; set; } = "Wydruk RPW";

        public override string WydrukRodzaj { get; protected set; } = "Etykieta RPW";

        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_Rpw;
        public override string KluczSzablonu { get; protected set; } = "RPW";

        public WydrukRpwInterceptorSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }

        /// <summary>
        /// IceIntegration and Logger are members inherited from the base type, which receives them
        /// through the constructor.
        /// </summary>
        public override async Task<WydrukKorespondencjiPrzychodzacejResponse> PobierzDaneWydrukuEzd(WydrukKorespondencjiPrzychodzacejRequest request, ArgumentyStartuResponse startArgs)
        {
            // Both arguments are dereferenced below, so a null argument is rejected before any
            // remote call is made.
            if (request is null) { throw new ArgumentNullException(nameof(request)); }
            if (startArgs is null) { throw new ArgumentNullException(nameof(startArgs)); }
            try
            {
                var response = await IceIntegration.WydrukKorespondencjiPrzychodzacej(request, startArgs.Url, startArgs.Proxy);
                // A null response, or a null or empty EtykietyXml, is not treated as an error: the
                // method logs "Brak etykiet" and still returns the response, which may itself be
                // null.
                if (response?.EtykietyXml == null || !response.EtykietyXml.Any())
                {
                    Logger.Warning("Brak etykiet");
                }
                return response;
            }
            catch (Exception ex)
            {
                // The log entry tags the method name and "Wydruk RPW", and the bare throw then
                // rethrows the original exception with its stack trace.
                Logger.Error(ex, $"{nameof(PobierzDaneWydrukuEzd)} | Wydruk RPW | Nieoczekiwany błąd");
                throw;
            }
        }
    }
}
