using SBArcCommon;
using SBArcBase;
using SBArcUnknown;
using SBArcZip;
using SBArcRar;
using SBArcGZ;
using SBArcCAB;
using SBArcBZ2;
using SBArcTar;
using SBArcUdfIso;
using SBArcZstd;
using SBArcZlib;
using SBArch7Zip;
using SBBaseClasses;
using SBCustomFSAdapter;
using SBProgressHandlers;
using SBTypes;

namespace SBArcBase {
}
