/*
 * Declares a type with only a public parameterless constructor on top of sbx200a, and hides it
 * from COM.
 */
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
    [ComVisibleAttribute(false)]
	public class AboutMessagesignerTypeEditor : sbx200a {
        public AboutMessagesignerTypeEditor() : base() { }
    }
}
