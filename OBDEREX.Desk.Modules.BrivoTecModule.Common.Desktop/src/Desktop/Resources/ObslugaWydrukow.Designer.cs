// Resource class for the printing modes (read by RegistryHelper, PrinterProvider,
// WydrukLegacySessionMode). Values in ObslugaWydrukow.resx.
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources {

    public class ObslugaWydrukow {

        private static global::System.Resources.ResourceManager resourceMan;

        internal ObslugaWydrukow() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources.ObslugaWydrukow", typeof(ObslugaWydrukow).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to EPL.
        /// </summary>
        public static string WYDRUK_EPL => ResourceManager.GetString("WYDRUK_EPL", Culture);

        /// <summary>
        ///   Looks up a localized string similar to ZPL.
        /// </summary>
        public static string WYDRUK_ZPL => ResourceManager.GetString("WYDRUK_ZPL", Culture);

        /// <summary>
        ///   Looks up a localized string similar to PDF.
        /// </summary>
        public static string WYDRUK_PDF => ResourceManager.GetString("WYDRUK_PDF", Culture);
    }
}
