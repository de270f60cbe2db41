/*
 * Declares the remote-signature formats, a parameter holder for remote signing and an exception
 * type for public-key crypto errors. The parameter holder starts with certificate index 0, zero
 * size hints, an empty curve OID, no external hashing and the first signature type. Assign copies
 * every field from another holder, and Destroy releases the curve OID array before the base
 * teardown.
 */
using SBLists;	
#pragma warning disable 1591, 0168
using SBUtils;
using SBConstants;
using SBASN1;
using SBASN1Tree;
using SBAlgorithmIdentifier;
using SBPKCS8;
using SBX509;
using SBRSA;
using SBDSA;
using SBDH;
using SBECCommon;
using SBEC;
using SBEdDSA;
using SBElGamal;
using SBGOST;
using SBSPKI;
using SBMath;
using SBCustomCrypto;
using SBCryptoProv;
using SBStrUtils;
using SBBaseClasses;
using SBRndUtils;
using SBRandom;
using SBPublicKeyCrypto;

namespace SBPublicKeyCrypto
{
    /// <summary>
    /// Members take the implicit values 0 to 5 in declared order, so inserting or reordering
    /// members changes the integer behind any stored value.
    /// </summary>
    public enum TSBRemoteSignatureType : int
    {
		rstPKCS1,
		rstCMS,
		rstCAdES_BES,
		rstCAdES_EPES,
		rstCAdES_T,
		rstCAdES_A
		}
		
		public class TElRemoteSigningParams : TSBDisposableBase
		{
		
        protected int FCertificateIndex;
        /// <summary>
        /// Only CertificateIndex has a setter. In this class the other fields are written only by
        /// the constructor and Assign, so code outside a subclass can read them but not change
        /// them.
        /// </summary>
        protected bool FExternalHashCalculation;
        protected TSBRemoteSignatureType FSignatureType;
        protected int FECDSACurve;
        protected byte[] FECDSACurveOID;
        protected int FECDSAFieldBits;
        protected int FDSAQBits;

        public TElRemoteSigningParams()
		{
            FCertificateIndex = 0;
            FECDSACurve = 0;
            FECDSACurveOID = SBUtils.__Global.EmptyArray();
            FECDSAFieldBits = 0;
            FDSAQBits = 0;
            FExternalHashCalculation = false;
            FSignatureType = TSBRemoteSignatureType.rstPKCS1;
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref FECDSACurveOID);
            base.Destroy();
        }


        /// <summary>
        /// Source must not be null, since its fields are read directly.
        /// </summary>
        public void Assign(TElRemoteSigningParams Source)
        {
            FCertificateIndex = Source.FCertificateIndex;
            FECDSACurve = Source.FECDSACurve;
            FECDSACurveOID = SBUtils.__Global.CloneArray(Source.FECDSACurveOID);
            FECDSAFieldBits = Source.FECDSAFieldBits;
            FDSAQBits = Source.FDSAQBits;
            FExternalHashCalculation = Source.FExternalHashCalculation;
            FSignatureType = Source.FSignatureType;
        }


        public int CertificateIndex
        {get{
				return FCertificateIndex;
			}set{
				FCertificateIndex = value;
			}}

        public bool ExternalHashCalculation
        {get{
				return FExternalHashCalculation;
			}}

        public TSBRemoteSignatureType SignatureType
        {get{
				return FSignatureType;
			}}

        public int ECDSAFieldBits
        {get{
				return FECDSAFieldBits;
			}}

        public int DSAQBits
        {get{
				return FDSAQBits;
			}}
        }


    /// <summary>
    /// Both constructors only forward the message, and the error code when given, to the
    /// EZalreNoError base.
    /// </summary>
    public class EElPublicKeyCryptoError : EZalreNoError
	{
        public EElPublicKeyCryptoError(string AMessage) : base(AMessage)
        {
        }


        public EElPublicKeyCryptoError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
        {
        }

    }
}
