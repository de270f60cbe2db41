/*
 * Defines the concrete print session for internal-register labels, fixing its display name, the
 * print kind used in group-client messages, the settings key Domyslny_Szablon_WEW and the template
 * key "WEW". The inherited Run passes the two keys to GetPlikSzablonu to fetch the template. The
 * constructor only forwards its dependencies to the base class.
 */
#nullable disable
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using Serilog;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukWEWUpdatedSessionMode : WydrukUpdatedSessionMode 
    {
        public override string Name { get; set; } = "Wydruk - Etykieta Rejestr Pism Wewnetrznych";

        public override string WydrukRodzaj { get; protected set; } = $"Etykieta - Pismo Wewnętrzne";

        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_WEW;

        /// <summary>
        /// This template key works together with KluczUstawien; changing either one changes which
        /// template the session prints with.
        /// </summary>
        public override string KluczSzablonu { get; protected set; } = "WEW";

        public WydrukWEWUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, IMessageGroupClient messageGroupClient)
             : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        { }    
    }
}
