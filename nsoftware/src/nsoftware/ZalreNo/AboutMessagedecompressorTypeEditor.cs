/*
 * Empty public subclass of sbx200a, kept out of COM by ComVisible(false).
 */
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
  [ComVisible(false)]
  public class AboutMessagedecompressorTypeEditor : sbx200a {
    
  }
}
