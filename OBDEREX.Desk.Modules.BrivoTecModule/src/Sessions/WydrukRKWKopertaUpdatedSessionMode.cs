/*
 * A concrete RKW print session mode that only overrides three strings: WydrukRodzaj "Koperta RKW",
 * the template key "RKW_K" and the settings key SettingsKeys.Domyslny_Szablon_RKW_Koperta. Its
 * Name and all behaviour come from WydrukRKWUpdatedSessionMode and the type below it.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRKWKopertaUpdatedSessionMode : WydrukRKWUpdatedSessionMode
    {
        public override string WydrukRodzaj { get; protected set; } = "Koperta RKW";
        /// <summary>
        /// The setters are protected, so only this type or a subclass could replace these initial
        /// values after construction.
        /// </summary>
        public override string KluczSzablonu { get; protected set; } = "RKW_K";
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_RKW_Koperta;

        /// <summary>
        /// Passes every dependency straight to the base constructor and adds no logic.
        /// </summary>
        public WydrukRKWKopertaUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
