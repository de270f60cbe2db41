/*
 * Pools ASN.1 parsers so that callers can reuse them, and every list change happens under the FCS
 * write lock. GetASN1Parser hands out the first parser whose FBusy flag is clear, or else creates,
 * marks and appends a new one. ReleaseASN1Parser resets a pooled parser, clears its flag and nulls
 * the caller's reference. Clear disposes idle parsers, or every parser when ForceDestruction is
 * set, and then empties the list.
 */
using System;
using SBBaseClasses;
using SBLists;
using SBSharedResource;
using SBUtils;

namespace SBASN1
{
	public class TElASN1ParserFactory : TSBDisposableBase
	{
		public TElASN1ParserFactory() : base()
		{
			FCS = new TElSharedResource();
			FList = new ArrayList();
		}

		protected ArrayList FList;
		protected TElSharedResource FCS;

		/// <summary>
		/// Clear runs first because it takes the FCS lock, which is freed just after it; FreeAndNil
		/// takes a ref object, so each field goes through tmpObject and receives back whatever
		/// FreeAndNil left there.
		/// </summary>
		public override void Destroy()
		{
			Clear(false);
			object tmpObject = null;
			tmpObject = FCS;
			SBUtils.__Global.FreeAndNil(ref tmpObject);
			FCS = (TElSharedResource)tmpObject;
			tmpObject = FList;
			SBUtils.__Global.FreeAndNil(ref tmpObject);
			FList = (ArrayList)tmpObject;
			base.Destroy();
		}

		public TElASN1Parser GetASN1Parser()
		{
			int I = 0;
			TElASN1Parser result = null;
			FCS.WaitToWrite();
			try
			{
				int tmp7 = FList.Count - 1;
				I = 0;
				if (I <= tmp7)
				{
					int tmp8 = tmp7 + 1;
					do
					{
						if (!((TElASN1Parser)FList[I]).FBusy)
						{
							result = ((TElASN1Parser)FList[I]);
							result.FBusy = true;
							break;
						}
						I++;
					}
					while (I != tmp8);
				}
				if (result == null)
				{
					result = new TElASN1Parser();
					result.FBusy = true;
					FList.Add(result);
				}
			}
			finally
			{
				FCS.Done();
			}
			return result;
		}

		public void ReleaseASN1Parser(ref TElASN1Parser Parser)
		{
			int I = 0;
			bool Removed = false;
			if (Parser == null)
			{
				return;
			}
			// A parser whose FBusy flag is clear returns quietly without touching the pool.
			if (!Parser.FBusy)
			{
				return;
			}
			FCS.WaitToWrite();
			try
			{
				int tmp9 = FList.Count - 1;
				I = 0;
				if (I <= tmp9)
				{
					int tmp10 = tmp9 + 1;
					do
					{
						if (FList[I] == (object)Parser)
						{
							Parser.Reset();
							Parser.FBusy = false;
							Removed = true;
							break;
						}
						I++;
					}
					while (I != tmp10);
				}
			}
			finally
			{
				FCS.Done();
			}
			// Error 520 is thrown only after the lock is released, and in that case Parser keeps
			// its value.
			if (!Removed)
			{
				throw new EElASN1Error(520, "Object not found in the pool");
			}
			Parser = null;
		}

		public void Clear(bool ForceDestruction = false)
		{
			FCS.WaitToWrite();
			try
			{
				try
				{
					int I = 0;
					int tmp11 = FList.Count - 1;
					I = 0;
					if (I <= tmp11)
					{
						int tmp12 = tmp11 + 1;
						do
						{
							if (!((TElASN1Parser)FList[I]).FBusy || ForceDestruction)
							{
								((TElASN1Parser)FList[I]).Dispose();
							}
							I++;
						}
						while (I != tmp12);
					}
				}
				finally
				{
					// Busy parsers skipped above are dropped from the list too, so releasing one
					// of them later raises error 520.
					FList.Clear();
				}
			}
			finally
			{
				FCS.Done();
			}
		}
	}
}
