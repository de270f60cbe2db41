using SBAES;
using SBCustomKeyStorage;
using SBDSAUtils;
using SBECDSAUtils;
using SBECNamedCurves;
using SBCipherUtils;
using SBCMSFactory;
using SBCMSUtils;
using SBHMAC;
using SBInflate;
using SBPKCS8;
using SBPKCS11;
using SBPublicKeyCertStorage;
using SBRandom;
using SBRijndael;
using SBRSA;
using SBRSAUtils;
using SBSHA;
using SBBlowfish;
using SBCAST;
using SBCustomCertStorage;
using SBDES;
using SBHashFunction;
using SBMD5;
using SBRadix64;
using SBRC2;
using SBRC4;
using SBSymmetricCrypto;
using SBTwofish;
using SBX509;

using SBTypes;
using SBUtils;

namespace SBArcBase {
}
