/*
 * An RPW print session mode that derives directly from WydrukUpdatedSessionMode, not from the RKW
 * layer, so it sets its own Name "Wydruk RPW". It adds only the kind "Etykieta RPW", the settings
 * key SettingsKeys.Domyslny_Szablon_Rpw and the template key "RPW", and all behaviour is
 * inherited.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRPWUpdatedSessionMode : WydrukUpdatedSessionMode
    {
        public override string Name { get; set; } = "Wydruk RPW";

        public override string WydrukRodzaj { get; protected set; } = "Etykieta RPW";

        /// <summary>
        /// These keys are the same as in WydrukRpwInterceptorSessionMode, so both modes resolve to
        /// the same default template.
        /// </summary>
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_Rpw;
        public override string KluczSzablonu { get; protected set; } = "RPW";

        /// <summary>
        /// Forwards every dependency unchanged to the base constructor.
        /// </summary>
        public WydrukRPWUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
