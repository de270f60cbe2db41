/*
 * Two concrete session modes on WydrukUpdatedSessionMode that differ only in their strings and add
 * no behaviour. WydrukSkladDokumentUpdatedSessionMode uses the template key "Sklad_KK" with
 * SettingsKeys.Domyslny_Szablon_KK, the same values as WydrukSkladInterceptorSessionMode.
 * WydrukSkladKartonUpdatedSessionMode uses "E_SCK" with SettingsKeys.Domyslny_Szablon_SCK. Both
 * constructors only forward their dependencies.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    /// <summary>
    /// Its Name, WydrukRodzaj and both keys are copies of those in
    /// WydrukSkladInterceptorSessionMode, and changing one set does not change the other.
    /// </summary>
    public class WydrukSkladDokumentUpdatedSessionMode : WydrukUpdatedSessionMode
    {
        public override string Name { get; set; } = "Wydruk etykiety RPW Dokumentu w składzie";

        public override string WydrukRodzaj { get; protected set; } = "Skład chronologiczny - kod kreskowy";
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_KK;
        public override string KluczSzablonu { get; protected set; } = "Sklad_KK";

        public WydrukSkladDokumentUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }

    /// <summary>
    /// Of the modes shown, this is the only one tied to Domyslny_Szablon_SCK and "E_SCK", so it has
    /// its own default template.
    /// </summary>
    public class WydrukSkladKartonUpdatedSessionMode : WydrukUpdatedSessionMode
    {
        public override string Name { get; set; } = "Wydruk etykiety kartonu składu chronologicznego";

        public override string WydrukRodzaj { get; protected set; } = "Skład chronologiczny - karton";
        public override string KluczUstawien { get; protected set; } = SettingsKeys.Domyslny_Szablon_SCK;
        public override string KluczSzablonu { get; protected set; } = "E_SCK";

        /// <summary>
        /// Forwards all seven dependencies unchanged to the base constructor, as every mode here
        /// does.
        /// </summary>
        public WydrukSkladKartonUpdatedSessionMode(IMetaTagDataBase database, IPrinterProvider provider, IIceApiIntegration iceIntegration, ILogger logger, IMetatagApplierTool metaTagTool, ILabelPrinterService printerService, QUADARIO.Module.Common.Models.IMessageGroupClient messageGroupClient)
            : base(database, provider, iceIntegration, logger, metaTagTool, printerService, messageGroupClient)
        {
        }
    }
}
