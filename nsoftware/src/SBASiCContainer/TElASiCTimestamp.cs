/*
 * Timestamp variant of a container signature that keeps the timestamp client it was built with and
 * that client's timestamp info.
 */
using SBUtils;
using SBTSPClient;

namespace SBASiCContainer
{
	public class TElASiCTimestamp : TElASiCSignature
	{
		protected internal TElCustomTSPClient FTSPClient;
		protected internal TElClientTSPInfo FTSPInfo;
		public TElASiCTimestamp() : this((SBTSPClient.TElCustomTSPClient)null)
		{
		}
		
		public TElASiCTimestamp(TElCustomTSPClient Client)
		{
			FTSPClient = Client;
			FSignatureType = TSBASiCSignatureType.astTimestamp;
		}
		
		public override void Destroy()
		{
			object
				Obj;
			// The client came in from the caller and is only dropped here, while the timestamp
			// info is freed.
			FTSPClient = null;
			if (FTSPInfo != null)
			{
				Obj = FTSPInfo;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FTSPInfo = (TElClientTSPInfo)Obj;
			}
			base.Destroy();
		}
		
		public TElCustomTSPClient TSPClient
		{
			get { return FTSPClient; }
		}
		
		public TElClientTSPInfo TSPInfo
		{
			get { return FTSPInfo; }
			set { FTSPInfo = value; }
		}
	}
}
