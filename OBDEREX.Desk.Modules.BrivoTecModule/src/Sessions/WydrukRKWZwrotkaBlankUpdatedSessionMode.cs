/*
 * A concrete RKW print session mode that only overrides three strings: WydrukRodzaj "Zwrotka RKW
 * Blank", the settings key SettingsKeys.Domyslny_Szablon_RKW_ZwrotkaBlank and the template key
 * "RKW_ZB". Its Name and all behaviour are inherited from WydrukRKWUpdatedSessionMode.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRKWZwrotkaBlankUpdatedSessionMode : WydrukRKWUpdatedSessionMode
    {
        public override string WydrukRodzaj { get; protected set; } = "Zwrotka RKW Blank";

        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_RKW_ZwrotkaBlank;

        /// <summary>
        /// This key is different from the "RKW_Z" used by WydrukRKWZwrotkaUpdatedSessionMode, so
        /// the two modes keep separate templates.
        /// </summary>
        public override string KluczSzablonu { get; protected set; } = "RKW_ZB";

        /// <summary>
        /// Passes every dependency to the base constructor and adds no logic of its own.
        /// </summary>
        public WydrukRKWZwrotkaBlankUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
