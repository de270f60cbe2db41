/*
 * A print session mode on WydrukUpdatedSessionMode whose own code is four overridden strings: Name
 * "Wydruk R", WydrukRodzaj "Etykieta R", the template key "NNR" and the settings key
 * SettingsKeys.Domyslny_Szablon_R. It has no behaviour of its own.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class WydrukRUpdatedSessionMode : WydrukUpdatedSessionMode
    {
        public override string Name { get; set; } = "Wydruk R";

        public override string WydrukRodzaj { get; protected set; } = "Etykieta R";

        /// <summary>
        /// The template key does not follow the type name, so look it up exactly as "NNR".
        /// </summary>
        public override string KluczSzablonu { get; protected set; } = "NNR";

        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_R;

        /// <summary>
        /// Passes all seven dependencies to the base constructor without storing or checking them.
        /// </summary>
        public WydrukRUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
