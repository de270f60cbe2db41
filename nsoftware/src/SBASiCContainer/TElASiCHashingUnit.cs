/*
 * Zip processing unit that hashes entry data as it streams through and passes every block on
 * unchanged. HashInfo must be set before InitializeProcessing, which takes the algorithm from it;
 * FinalizeProcessing writes the digest back into HashInfo.
 */
using System;
using SBUtils;
using SBArcZip;
using SBHashFunction;
using SBCryptoProv;

namespace SBASiCContainer
{
	public class TElASiCHashingUnit : TElZipProcessingUnit
	{
		protected TElHashFunction FHashFunction;
		protected TElASiCEntryHashInfo FHashInfo;
		public TElASiCHashingUnit()
		{
			FHashFunction = null;
			FHashInfo = null;
		}
		
		public override void Destroy()
		{
			object
				Obj;
			// A hash function is only left over at this point if processing started but was never
			// finalized.
			if (FHashFunction != null)
			{
				Obj = FHashFunction;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FHashFunction = (TElHashFunction)Obj;
			}
			base.Destroy();
		}
		
		public override void InitializeProcessing()
		{
			FHashFunction = new TElHashFunction(FHashInfo.HashAlgorithm, (TElCustomCryptoProvider)null);
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			FHashFunction.Update(Buffer, Index, Size);
			DoOutputData(Buffer, Index, Size);
		}
		
		public override void FinalizeProcessing()
		{
			object
				Obj;
			FHashInfo.Hash = FHashFunction.Finish();
			Obj = FHashFunction;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FHashFunction = (TElHashFunction)Obj;
		}
		
		public TElASiCEntryHashInfo HashInfo
		{
			set { FHashInfo = value; }
		}
	}
}
