/*
 * Declares an empty subclass of sbx200a that is hidden from COM by ComVisible(false).
 */
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo{
  [ComVisible(false)]
  public class AboutPdfencryptorTypeEditor : sbx200a {

  }

}
