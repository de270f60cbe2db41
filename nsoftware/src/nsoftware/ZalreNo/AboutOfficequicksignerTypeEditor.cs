/*
 * A COM-hidden about-box type editor that adds nothing to AboutTypeEditorBase.
 */
using System.Runtime.InteropServices;


namespace nsoftware.ZalreNo {
	[ComVisible(false)]
	public class AboutOfficequicksignerTypeEditor : AboutTypeEditorBase{
		public AboutOfficequicksignerTypeEditor() {
		}
	}
}
