/*
 * Prints labels for incoming correspondence through the legacy printing flow in
 * WydrukLegacySessionMode. Only the session name and the API call that supplies the print data are
 * overridden, so the base class still performs the printing and the reporting.
 */
using System;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using Serilog;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukEtykietRpwLegacySessionSessionMode : WydrukLegacySessionMode
    {
        public override string Name { get; set; } = "Wydruki";

        public WydrukEtykietRpwLegacySessionSessionMode(IPrinterProvider printerProvider, ILogger logger, IMessageGroupClient messageGroupClient, IIceApiIntegration iceApiIntegration, IPrinterManager printerManager) : base(printerProvider, logger, messageGroupClient, iceApiIntegration, printerManager) { }

        /// <summary>
        /// The request goes to the incoming-correspondence print endpoint with the base class's Url
        /// and Proxy, and the response is returned unchanged to the base printing flow.
        /// </summary>
        protected override async Task<WydrukKorespondencjiPrzychodzacejResponse> GetWydruk(WydrukKorespondencjiPrzychodzacejRequest request) => await IceApiIntegration.WydrukKorespondencjiPrzychodzacej(request, Url, Proxy);
    }
}
