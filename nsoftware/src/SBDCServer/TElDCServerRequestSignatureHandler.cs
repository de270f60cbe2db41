/*
 * Base class for request signature validators: a subclass overrides ValidateSignature to throw on
 * a bad signature and GetName to return its scheme name, while both base versions throw
 * "Unsupported operation".
 */
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

using SBDumper;
using SBDCEnc;
using SBDC;
using SBLists;
using SBCryptoProv;
using SBX509;
using SBPublicKeyCrypto;
using SBPKCS7;
using SBCMSUtils;
using SBStringList;
using SBHashFunction;
using SBTypes;
using SBSymmetricCrypto;
using SBRandom;
using SBHMAC;
using SBCustomCertStorage;
using SBEncoding;
using SBStrUtils;
using SBBaseClasses;

namespace SBDCServer
{
	public class TElDCServerRequestSignatureHandler : TSBDisposableBase
	{
		public virtual void ValidateSignature(byte[] Signature, byte[] Hash, int HashAlgorithm, TElStringList SigParams)
        {
            throw new EElDCServerError("Unsupported operation");
        }

		public virtual string GetName()
		{
            throw new EElDCServerError("Unsupported operation");
        }
    }
}
