/*
 * Holds SSH helper types: an SSH-1 parameter record, a silent error type, local port forwarding
 * tunnel parameters, and an index and priority pair with a comparer that orders pairs by
 * descending priority.
 */
using System;

using System.Runtime.CompilerServices;

namespace SBSSHCommon
{
	public struct TSSH1Params
	{
    public int Cipher;
		public int Auth;
    public byte[] SessionID;// [16];
    public byte[]  SessionKey;// [32];

    /// <summary>
    /// Allocates a 16-byte SessionID and a 32-byte SessionKey; default(TSSH1Params) skips this
    /// constructor and leaves both arrays null.
    /// </summary>
    public TSSH1Params()
    {
      Cipher = default(int);
      Auth = default(int);
      SessionID = new byte[16];
      SessionKey = new byte[32];
    }
  }

	public class EElSSHSilentException : SBBaseClasses.EZalreNoError
	{
		public EElSSHSilentException(string AMessage) : base( AMessage)
		{
		}
	}

	public class TElLocalPortForwardSSHTunnelParams : TElCustomSSHTunnelParams
	{
		private string FOrigHost; // unicode
		private int FOrigPort;
    public string OrigHost { get{ return FOrigHost; } }
    public int OrigPort { get{ return FOrigPort; } }
  }

	internal class TElSSHCipherSortHelper
	{
		protected internal int FIndex;
		protected internal int FPriority;
		public TElSSHCipherSortHelper(int Index, int Priority)
		{

			FIndex = Index;
			FPriority = Priority;
		}
	}

  internal class TSSHCipherSortFuncClass: System.Collections.IComparer
  {
    public int Compare(Object X, Object Y)
    {
      // Subtracting X from Y puts higher priority first: X priority 1 and Y priority 5 give 4, so
      // X sorts after Y.
      int Result = (Y as TElSSHCipherSortHelper).FPriority - (X as TElSSHCipherSortHelper).FPriority;
      return Result;
    }
  }

}
