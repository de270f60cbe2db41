using SBBzip2;
using SBGZip;
using SBPPMd;
using SBUtils;

namespace SBArcBase {
}
