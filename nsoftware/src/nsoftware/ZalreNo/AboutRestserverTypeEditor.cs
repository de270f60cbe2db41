/*
 * Declares a COM-hidden subclass of sbx200a with only an empty public constructor.
 */
namespace nsoftware.ZalreNo {
  using System.Drawing.Design;
  using System.Runtime.InteropServices;

  [ComVisible(false)]
  public class AboutRestserverTypeEditor : sbx200a {
    public AboutRestserverTypeEditor() { }
  }
}
