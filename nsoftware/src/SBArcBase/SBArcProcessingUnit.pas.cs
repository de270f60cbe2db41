/*
 * Base stage of a chain of data-processing units: a caller invokes InitializeProcessing, then
 * ProcessBlock for each chunk, then FinalizeProcessing, and the subclasses here emit their results
 * through DoOutputData. Output goes to at most one sink, chosen in priority order: a next unit,
 * else a stream, else a write event. The unit counts the bytes it has emitted in WrittenData,
 * which InitializeProcessing resets to zero.
 */
using System;
using System.IO;
using SBUtils;
using SBBaseClasses;
using System.Security;
using SBArcBase;
using SBArcBase.__ClassHelpers;
using SBArcUtils;
using SBConstants;
using SBCustomCertStorage;
using SBDNC;
using SBPDFSecurity;
using SBPDFSecurityCore;
using SBRADIUSCommon;
using SBStrUtils;
using SBX509;
using SBASN1Tree;

namespace SBArcBase
{
	public class TElArcProcessingUnit : TSBDisposableBase
	{
		
		public TElArcProcessingUnit()
		{
			FOutputEvent = null;
			FOutputStream = null;
			FOutputProcessingUnit = null;
			FProcessedData = 0;
			FWrittenData = 0;
			FProcessingInProgress = false;
		}
		
		public override void Destroy()
		{
			FOutputStream = null;
			FOutputProcessingUnit = null;
			base.Destroy();
		}
		
		public virtual void InitializeProcessing()
		{
			FProcessedData = 0;
			FWrittenData = 0;
			FProcessingInProgress = true;
		}
		
		public virtual void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
		}
		
		public virtual void FinalizeProcessing()
		{
			FProcessingInProgress = false;
		}
		
		protected TSBArcWriteEvent FOutputEvent;
		
		protected System.IO.Stream FOutputStream;
		
		protected TElArcProcessingUnit FOutputProcessingUnit;
		
		public TSBArcWriteEvent OutputEvent
		{
			set { FOutputEvent = value; }
		}
		
		public Stream OutputStream
		{
			get { return FOutputStream; }
			set { FOutputStream = value; }
		}
		
		public TElArcProcessingUnit OutputProcessingUnit
		{
			set { FOutputProcessingUnit = value; }
		}
		
		protected virtual void DoOutputData(byte[] Buffer, int Index, int Size)
		{
			if (FOutputProcessingUnit != null)
			{
				// Size is passed by ref, so a next unit may change it, and the WrittenData total
				// below adds whatever value that unit leaves behind.
				FOutputProcessingUnit.ProcessBlock(Buffer, Index, ref Size);
			}
			else
			{
				if (FOutputStream != null)
				{
					FOutputStream.Write(Buffer, Index, Size);
				}
				else
				{
					if (FOutputEvent != null)
					{
						FOutputEvent(this, Buffer, Index, Size);
					}
				}
			}
			// Counted even when no sink is set and the bytes go nowhere.
			FWrittenData += (ulong)(Size);
		}
		
		protected ulong FProcessedData;
		
		protected ulong FWrittenData;
		
		public ulong WrittenData
		{
			get { return FWrittenData; }
		}
		
		protected bool FProcessingInProgress;
		
	}
}
