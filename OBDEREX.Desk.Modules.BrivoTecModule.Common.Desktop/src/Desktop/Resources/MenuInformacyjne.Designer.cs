namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources {
    // Ta klasa została automatycznie wygenerowana za pomocą klasy StronglyTypedResourceBuilder
    // narzędzia, takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, należy edytować plik .ResX, a następnie ponownie uruchomić narzędzie ResGen
    // z opcją /str lub ponownie utworzyć projekt programu Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MenuInformacyjne {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MenuInformacyjne() {
        }
        
        /// <summary>
        ///   Zwraca buforowane przez klasę wystąpienie ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources.MenuInformacyjne", typeof(MenuInformacyjne).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania bieżącą właściwość CurrentUICulture wątku bieżącego dla wszystkich
        ///   przypadków przeszukiwania zasobów przy użyciu tej silnie typizowanej klasy zasobów.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string LABEL_CONSOLE_HIDE {
            get {
                return ResourceManager.GetString("LABEL_CONSOLE_HIDE", resourceCulture);
            }
        }
        
        public static string LABEL_CONSOLE_SETTING {
            get {
                return ResourceManager.GetString("LABEL_CONSOLE_SETTING", resourceCulture);
            }
        }
        
        public static string LABEL_CONSOLE_SHOW {
            get {
                return ResourceManager.GetString("LABEL_CONSOLE_SHOW", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKA_BALLOON {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKA_BALLOON", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKA_BALLOON_TITLE {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKA_BALLOON_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKI {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKI", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKI_S {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKI_S", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKI_USTAW {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKI_USTAW", resourceCulture);
            }
        }
        
        public static string LABEL_DRUKARKI_USTAW_S {
            get {
                return ResourceManager.GetString("LABEL_DRUKARKI_USTAW_S", resourceCulture);
            }
        }
        
        public static string LABEL_KONSOLA {
            get {
                return ResourceManager.GetString("LABEL_KONSOLA", resourceCulture);
            }
        }
        
        public static string LABEL_KONSOLA_S {
            get {
                return ResourceManager.GetString("LABEL_KONSOLA_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG {
            get {
                return ResourceManager.GetString("LABEL_LOG", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_BASE {
            get {
                return ResourceManager.GetString("LABEL_LOG_BASE", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_BASE_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_BASE_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_DEPTH {
            get {
                return ResourceManager.GetString("LABEL_LOG_DEPTH", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_DEPTH_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_DEPTH_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_LARGE {
            get {
                return ResourceManager.GetString("LABEL_LOG_LARGE", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_LARGE_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_LARGE_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_SILENT {
            get {
                return ResourceManager.GetString("LABEL_LOG_SILENT", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_SILENT_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_SILENT_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_SPRAWDZ {
            get {
                return ResourceManager.GetString("LABEL_LOG_SPRAWDZ", resourceCulture);
            }
        }
        
        public static string LABEL_LOG_SPRAWDZ_S {
            get {
                return ResourceManager.GetString("LABEL_LOG_SPRAWDZ_S", resourceCulture);
            }
        }
        
        public static string LABEL_LOGI_BALLOON {
            get {
                return ResourceManager.GetString("LABEL_LOGI_BALLOON", resourceCulture);
            }
        }
        
        public static string LABEL_LOGI_BALLOON_TITLE {
            get {
                return ResourceManager.GetString("LABEL_LOGI_BALLOON_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_MODEL_WYDRUK {
            get {
                return ResourceManager.GetString("LABEL_MODEL_WYDRUK", resourceCulture);
            }
        }
        
        public static string LABEL_MODEL_WYDRUK_S {
            get {
                return ResourceManager.GetString("LABEL_MODEL_WYDRUK_S", resourceCulture);
            }
        }
        
        public static string LABEL_PODPISY {
            get {
                return ResourceManager.GetString("LABEL_PODPISY", resourceCulture);
            }
        }
        
        public static string LABEL_PODPISY_PRZYWROC {
            get {
                return ResourceManager.GetString("LABEL_PODPISY_PRZYWROC", resourceCulture);
            }
        }
        
        public static string LABEL_PODPISY_PRZYWROC_S {
            get {
                return ResourceManager.GetString("LABEL_PODPISY_PRZYWROC_S", resourceCulture);
            }
        }
        
        public static string LABEL_PODPISY_S {
            get {
                return ResourceManager.GetString("LABEL_PODPISY_S", resourceCulture);
            }
        }
        
        public static string LABEL_PROXY_MENU {
            get {
                return ResourceManager.GetString("LABEL_PROXY_MENU", resourceCulture);
            }
        }
        
        public static string LABEL_PROXY_MENU_S {
            get {
                return ResourceManager.GetString("LABEL_PROXY_MENU_S", resourceCulture);
            }
        }
        
        public static string LABEL_TEST {
            get {
                return ResourceManager.GetString("LABEL_TEST", resourceCulture);
            }
        }
        
        public static string LABEL_TEST_ANIMACJA {
            get {
                return ResourceManager.GetString("LABEL_TEST_ANIMACJA", resourceCulture);
            }
        }
        
        public static string LABEL_TEST_BALLOON {
            get {
                return ResourceManager.GetString("LABEL_TEST_BALLOON", resourceCulture);
            }
        }
        
        public static string LABEL_TEST_DIALOG {
            get {
                return ResourceManager.GetString("LABEL_TEST_DIALOG", resourceCulture);
            }
        }
        
        public static string LABEL_TEST_ICO {
            get {
                return ResourceManager.GetString("LABEL_TEST_ICO", resourceCulture);
            }
        }
        
        public static string LABEL_TRYB_WYDRUKU_BALLOON {
            get {
                return ResourceManager.GetString("LABEL_TRYB_WYDRUKU_BALLOON", resourceCulture);
            }
        }
        
        public static string LABEL_TRYB_WYDRUKU_TITLE {
            get {
                return ResourceManager.GetString("LABEL_TRYB_WYDRUKU_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_WYBOR_MODELU_WYDRUKU {
            get {
                return ResourceManager.GetString("LABEL_WYBOR_MODELU_WYDRUKU", resourceCulture);
            }
        }
        
        public static string LABEL_WYBOR_MODELU_WYDRUKU_S {
            get {
                return ResourceManager.GetString("LABEL_WYBOR_MODELU_WYDRUKU_S", resourceCulture);
            }
        }
        
        public static string LABEL_WYJDZ {
            get {
                return ResourceManager.GetString("LABEL_WYJDZ", resourceCulture);
            }
        }
        
        public static string LABEL_WYJDZ_S {
            get {
                return ResourceManager.GetString("LABEL_WYJDZ_S", resourceCulture);
            }
        }
    }
}
