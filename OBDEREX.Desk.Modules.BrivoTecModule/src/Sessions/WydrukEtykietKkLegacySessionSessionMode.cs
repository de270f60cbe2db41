/*
 * Prints KK labels through the legacy printing flow in WydrukLegacySessionMode. The subclass
 * changes only the session name and the API call that supplies the print data, so printer
 * handling, messaging and error reporting stay in the base class.
 */
using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using Serilog;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukEtykietKkLegacySessionSessionMode : WydrukLegacySessionMode
    {
        public override string Name { get; set; } = "WydrukEtykietKKMode";

        public WydrukEtykietKkLegacySessionSessionMode(IPrinterProvider printerProvider, ILogger logger, IMessageGroupClient messageGroupClient, IIceApiIntegration iceApiIntegration, IPrinterManager printerManager) : base(printerProvider, logger, messageGroupClient, iceApiIntegration, printerManager) { }

        /// <summary>
        /// The request is sent to the KK label endpoint using the Url and Proxy held by the base
        /// class, and its response is returned to the base flow for printing.
        /// </summary>
        protected override async Task<WydrukKorespondencjiPrzychodzacejResponse> GetWydruk(WydrukKorespondencjiPrzychodzacejRequest request) => await IceApiIntegration.WydrukEtykietyKK(request, Url, Proxy);
    }
}
