/*
 * Holds the server-side state of one open SFTP file or directory handle: an allocation flag, a
 * name, a file info object, end-of-file and directory flags, and an opaque Data slot. The handle
 * owns FInfo and frees it in Destroy, but Data is only referenced. __Global keeps a shared tick
 * counter.
 */
namespace SBSftpServer
{
	using SBSftpCommon;
	

	public class TSBSftpHandle : SBBaseClasses.TSBDisposableBase 
	{
		protected internal bool FAllocated;
		
		protected internal string FName;
		
		protected internal SBSftpCommon.TElSftpFileInfo FInfo;

		protected internal bool FInfoUsed;
		
		protected internal bool FEof;
		
		protected internal object FData;
		
		protected internal bool FDirectory;

		public TSBSftpHandle()
		{
			FAllocated = false;
			FInfoUsed = false;
			FInfo = new SBSftpCommon.TElSftpFileInfo();
			FEof = false;
			FDirectory = false;
		}

		public override void Destroy()
		{
			object tmpRef_0 = FInfo;
			SBUtils.__Global.FreeAndNil(ref tmpRef_0);
			FInfo = (SBSftpCommon.TElSftpFileInfo)tmpRef_0;
			base.Destroy();
		}

		public bool Allocated
		{
			get
			{
				return FAllocated;
			}
			set
			{
				FAllocated = value;
			}
		}

		public string Name
		{
			set
			{
				FName = value;
			}
		}

		public SBSftpCommon.TElSftpFileInfo Info
		{
			get
			{
				return FInfo;
			}
		}

		public bool InfoUsed
		{
			get
			{
				return FInfoUsed;
			}
			set
			{
				FInfoUsed = value;
			}
		}

		public bool Eof
		{
			get
			{
				return FEof;
			}
			set
			{
				FEof = value;
			}
		}

		public object Data
		{
			get
			{
				return FData;
			}
			set
			{
				FData = value;
			}
		}

		public bool Directory
		{
			get
			{
				return FDirectory;
			}
			set
			{
				FDirectory = value;
			}
		}
	}

	public static class __Global
	{
		internal static long G_TickCounter = 0;
		
		/// <summary>
		/// Increments the shared counter and always returns true. The counter is a long, so it is
		/// not limited to the int range.
		/// </summary>
		internal static bool TickCounter()
		{
			bool Result = false;
			G_TickCounter++;
			Result = true;
			return Result;
		}
	}
}
