/*
 * A concrete RKW print session mode whose own code is three overridden strings: WydrukRodzaj
 * "Etykieta RKW", the settings key SettingsKeys.Domyslny_Szablon_RKW_Etykieta and the template key
 * "RKW_E". Name ("Wydruk RKW") and all behaviour are inherited from WydrukRKWUpdatedSessionMode
 * and its base.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRKWEtykietaUpdatedSessionMode : WydrukRKWUpdatedSessionMode
    {
        public override string WydrukRodzaj { get; protected set; } = "Etykieta RKW";

        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_RKW_Etykieta;

        public override string KluczSzablonu { get; protected set; } = "RKW_E";

        /// <summary>
        /// Takes the same seven dependencies as every session mode in these files and passes them
        /// unchanged to the base constructor, storing and checking nothing itself.
        /// </summary>
        public WydrukRKWEtykietaUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
