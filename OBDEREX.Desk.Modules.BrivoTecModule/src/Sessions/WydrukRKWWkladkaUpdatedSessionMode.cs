/*
 * A concrete RKW print session mode that only overrides three strings: WydrukRodzaj "Wkładka RKW",
 * the template key "RKW_W" and the settings key SettingsKeys.Domyslny_Szablon_RKW_Wkladka. Its
 * Name ("Wydruk RKW") and all of its behaviour come from WydrukRKWUpdatedSessionMode.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRKWWkladkaUpdatedSessionMode : WydrukRKWUpdatedSessionMode
    {
        public override string WydrukRodzaj { get; protected set; } = "Wkładka RKW";
        public override string KluczSzablonu { get; protected set; } = "RKW_W";
        /// <summary>
        /// Each RKW variant points at its own settings key, so its default template is configured
        /// separately from the others.
        /// </summary>
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_RKW_Wkladka;

        /// <summary>
        /// Forwards all seven dependencies unchanged to the base constructor.
        /// </summary>
        public WydrukRKWWkladkaUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
