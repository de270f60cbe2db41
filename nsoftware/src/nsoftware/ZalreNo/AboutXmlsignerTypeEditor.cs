/*
 * Declares an empty COM-hidden type that adds no members to its base sbx200a.
 */
#pragma warning disable CS1591
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
namespace nsoftware.ZalreNo {
	[ComVisible(false)]
	public class AboutXmlsignerTypeEditor : sbx200a {
	}
} // namespace nsoftware.ZalreNo
#pragma warning restore CS1591
