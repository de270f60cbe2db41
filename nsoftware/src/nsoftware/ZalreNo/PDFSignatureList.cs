/*
 * Wraps ObjectList as an IList of PDFSignature items, with Get casting each stored item back to
 * PDFSignature.
 */
using nsoftware.ZalreNo;
using System.Collections;

namespace nsoftware.ZalreNo {
[ListType("PDFSignatureList", "PDFSignature")]
public class PDFSignatureList : ObjectList, System.Collections.IList
{
  public PDFSignature Get(int index) {
    PDFSignatureList list = this;
    // A non-null item of another type makes this cast throw InvalidCastException.
    PDFSignature item = (PDFSignature)list.GetItem(index);
    return item;
  }
  public PDFSignatureList() {
  }
  public override void Dispose() {
    base.Dispose();
  }
}
}
