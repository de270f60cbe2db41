/*
 * Empty subclass of sbx200a, hidden from COM; all its behavior comes from that base class.
 */
using System.Runtime.InteropServices;

using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
[ComVisible(false)]
public class AboutHashfunctionTypeEditor : sbx200a {
}

}
