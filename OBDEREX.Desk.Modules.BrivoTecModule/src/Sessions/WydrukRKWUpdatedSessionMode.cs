/*
 * An abstract layer between WydrukUpdatedSessionMode and the RKW variants that only gives Name the
 * default "Wydruk RKW". None of the RKW subclasses shown overrides Name, so they all share this
 * value, and each one supplies its own kind, template key and settings key.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public abstract class WydrukRKWUpdatedSessionMode : WydrukUpdatedSessionMode
    {
        /// <summary>
        /// Name has a public setter, so callers can overwrite this default at run time.
        /// </summary>
        public override string Name { get; set; } = "Wydruk RKW";

        /// <summary>
        /// The constructor is protected because only subclasses can build this abstract type, and
        /// it forwards the dependencies unchanged.
        /// </summary>
        protected WydrukRKWUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
