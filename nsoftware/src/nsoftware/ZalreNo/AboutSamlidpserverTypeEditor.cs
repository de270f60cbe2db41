/*
 * Declares a type editor, hidden from COM, that only inherits its base class's behavior.
 */
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
    [ComVisible(false)]
    public class AboutSamlidpserverTypeEditor : sbx200a {
        public AboutSamlidpserverTypeEditor() : base() {}
    }
}
