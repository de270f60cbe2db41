/*
 * Declares a class hidden from COM that adds nothing to its base sbx200a except a public
 * parameterless constructor.
 */
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    [ComVisible(false)] 
    public class AboutOfficeencryptorTypeEditor : sbx200a {

        public AboutOfficeencryptorTypeEditor() {}
    }
}
