/*
 * Declares an empty, COM-hidden class that only inherits from sbx200a.
 */
using System.Runtime.InteropServices;


namespace nsoftware.ZalreNo {
  [ComVisible(false)]
  public class AboutMessageverifierTypeEditor : sbx200a {
  }
}
