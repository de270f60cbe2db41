/*
 * Empty public subclass of sbx200a, marked ComVisible(false) to hide it from COM.
 */
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
  [ComVisible(false)]
  public class AboutMessagecompressorTypeEditor : sbx200a {
    
  }
}
