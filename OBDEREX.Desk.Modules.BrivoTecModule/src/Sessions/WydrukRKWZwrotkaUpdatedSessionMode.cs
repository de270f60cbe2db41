/*
 * A concrete RKW print session mode that only overrides three strings: WydrukRodzaj "Zwrotka RKW",
 * the template key "RKW_Z" and the settings key SettingsKeys.Domyslny_Szablon_RKW_Zwrotka. Its
 * Name ("Wydruk RKW") and all behaviour come from WydrukRKWUpdatedSessionMode.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRKWZwrotkaUpdatedSessionMode : WydrukRKWUpdatedSessionMode
    {
        public override string WydrukRodzaj { get; protected set; } = "Zwrotka RKW";
        public override string KluczSzablonu { get; protected set; } = "RKW_Z";
        /// <summary>
        /// The setters are protected, so only this type or a subclass could change these values
        /// after construction.
        /// </summary>
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_RKW_Zwrotka;

        /// <summary>
        /// Forwards all seven dependencies unchanged to the base constructor.
        /// </summary>
        public WydrukRKWZwrotkaUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
