/*
 * Describes a signature method by its algorithm string, an HMAC output length and optional
 * algorithm parameters. Clear and Destroy free the parameters object, and IsEmpty reports whether
 * the algorithm and the length are both unset.
 */
namespace SBXMLSig
{
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBXMLCore;
	using SBXMLDefs;
	using SBXMLSec;

	#endregion

	public class TElXMLSignatureMethodType : SBXMLCore.TElXMLCustomElement
	{
		protected internal string FAlgorithm;
		protected internal int FHMACOutputLength;
		/// <summary>
		/// The setter stores whatever it is given without freeing the previous value, but the
		/// object held at Clear or Destroy time is freed by this class.
		/// </summary>
		protected internal SBXMLSec.TElXMLAlgorithmParameters FParameters;
		
		public TElXMLSignatureMethodType() : base()
		{
			
			FAlgorithm = SBXMLDefs.__Global.EmptyXMLString;
			FParameters = null;
			FHMACOutputLength = 0;
		}
		
		public override void Destroy()
		{
			{   object __tmp_21_22 = FParameters;
				SBUtils.__Global.FreeAndNil(ref __tmp_21_22);
				FParameters = (SBXMLSec.TElXMLAlgorithmParameters)(__tmp_21_22); }
			
			SBUtils.__Global.ReleaseString(ref FAlgorithm);

			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			
			FAlgorithm = SBXMLDefs.__Global.EmptyXMLString;
			FHMACOutputLength = 0;
			{   object __tmp_22_23 = FParameters;
				SBUtils.__Global.FreeAndNil(ref __tmp_22_23);
				FParameters = (SBXMLSec.TElXMLAlgorithmParameters)(__tmp_22_23); }
		}
		
		public bool IsEmpty()
		{
            // Empty Algorithm with HMACOutputLength 0 or -1 gives true, while a non-empty
            // Algorithm or a length of 160 gives false. Parameters does not affect the result.
            bool result = (string.IsNullOrEmpty(FAlgorithm) && FHMACOutputLength <= 0);
			return result;
		}
		
		public string Algorithm
		{
			get { return FAlgorithm; }
			set { FAlgorithm = value; }
		}
		
		public int HMACOutputLength
		{
			get { return FHMACOutputLength; }
			set { FHMACOutputLength = value; }
		}
		
		public SBXMLSec.TElXMLAlgorithmParameters Parameters
		{
			get { return FParameters; }
			set { FParameters = value; }
		}
	}
}
