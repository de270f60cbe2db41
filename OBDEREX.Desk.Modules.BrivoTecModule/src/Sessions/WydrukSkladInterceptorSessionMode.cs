/*
 * A composition-store session mode built on WydrukInterceptorSessionMode that uses the same name,
 * kind and keys as WydrukSkladDokumentUpdatedSessionMode. It overrides PobierzDaneWydrukuEzd to
 * call IceIntegration.WydrukEtykietyKK instead of the RPW call, and it reuses the
 * WydrukKorespondencjiPrzychodzacej request and response types. Apart from that endpoint and the
 * log tag, the flow is the same as in the RPW interceptor.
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
    public class WydrukSkladInterceptorSessionMode : WydrukInterceptorSessionMode
    {
        public override string Name { get; set; } = "Wydruk etykiety RPW Dokumentu w składzie";

        public override string WydrukRodzaj { get; protected set; } = "Skład chronologiczny - kod kreskowy";
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_KK;
        public override string KluczSzablonu { get; protected set; } = "Sklad_KK";

        public WydrukSkladInterceptorSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }

        /// <summary>
        /// The URL and proxy come from startArgs, so the caller must supply start arguments even
        /// though only these two values are used.
        /// </summary>
        public override async Task<WydrukKorespondencjiPrzychodzacejResponse> PobierzDaneWydrukuEzd(WydrukKorespondencjiPrzychodzacejRequest request, ArgumentyStartuResponse startArgs)
        {
            // Nulls are rejected up front because both arguments are dereferenced before the
            // remote call.
            if (request is null) { throw new ArgumentNullException(nameof(request)); }
            if (startArgs is null) { throw new ArgumentNullException(nameof(startArgs)); }
            try
            {
                var response = await IceIntegration.WydrukEtykietyKK(request, startArgs.Url, startArgs.Proxy);
                // An empty result is only logged as a warning and then returned, so callers must
                // handle a null response or a null or empty EtykietyXml themselves.
                if (response?.EtykietyXml == null || !response.EtykietyXml.Any())
                {
                    Logger.Warning("Brak etykiet");
                }
                return response;
            }
            catch (Exception ex)
            {
                // The entry is tagged "Wydruk KK" to tell it apart from the RPW interceptor's log
                // line, and the bare throw keeps the original stack trace.
                Logger.Error(ex, $"{nameof(PobierzDaneWydrukuEzd)} | Wydruk KK | Nieoczekiwany błąd");
                throw;
            }
        }
    }
}
