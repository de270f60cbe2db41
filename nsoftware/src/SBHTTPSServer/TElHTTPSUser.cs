/*
 * Holds a user record for an HTTPS server that stores, next to the plain password and salt, a HA1
 * value computed by TElDigestAuth.CalcHA1 from the name, the owning collection's AuthRealm and the
 * password. SetPassword recomputes that value, while Assign and Clone copy it from another user.
 * GetData and SetData serialize the name, password, salt and HA1 strings in one fixed order, so
 * the two methods must stay in step.
 */
using System;
using System.Numerics;
using System.Net.Sockets;
using SBHTTPCommon;
using SBHTTPConstants;
using SBUsers;
using SBSocket;
using SBPeerSocket;
using SBRDN;
using SBNames;
using SBCustomCertStorage;
using SBWebSocketCommon;
using SBWebSocketConstants;
using SBWinsock;
using SBWS;
using SBHTTPServer;
using SBStringList;
using SBUtils;
using SBBufferedStream;
using SBTypes;
using SBX509;
using SBConstants;
using SBEncoding;
using SBURI;
using SBTCPServer;
using SBSockServer;
using SBSSLServer;

namespace SBHTTPSServer
{
	public class TElHTTPSUser: SBUsers.TElCustomUser
	{
		/// <summary>
		/// Changed only by SetPassword, Assign and SetData, so it is not recomputed when Name or
		/// the owner's realm change afterwards.
		/// </summary>
		protected internal string FPasswordHA1;

		public override void SetPassword(string Value) 
		{
			base.SetPassword(Value);
			string ns;
			// An owner that is not a TElHTTPSUsers, or a null owner, fails this test and gives an
			// empty realm.
			if (Owner is TElHTTPSUsers)
				ns = (Owner as TElHTTPSUsers).AuthRealm;
			else
				ns = "";
			FPasswordHA1 = TElDigestAuth.CalcHA1(Name, ns, Value);
		}

		public override TElCustomUser Clone() 
		{
			// The constructor sets only the name; Assign then copies the password and HA1.
			TElCustomUser Result = new TElHTTPSUser(Name); Result.Assign(this); return Result;
		}

		public override void Assign(TElCustomUser User) 
		{
			base.Assign(User);
			// The password field is set directly, so HA1 is not recomputed. If the source is
			// neither user type, FPasswordHA1 keeps its previous value.
			FPassword = User.Password;
			if (User is TElHTTPSUser)
			{
				FPasswordHA1 = (User as TElHTTPSUser).PasswordHA1;
			}
			else if (User is TElUniversalUser)
				FPasswordHA1 = (User as TElUniversalUser).PasswordHA1;
		}

		public override void GetData(ref byte[] Buffer, ref int Size) 
		{
		    Size = EstimateStringSize(FName) + 
				EstimateStringSize(FPassword) + 
				EstimateStringSize(FSalt) + 
				EstimateStringSize(FPasswordHA1);

		    // Data is written only when the buffer is at least as large as the estimate; otherwise
		    // Size returns the needed length so the caller can allocate and call again.
		    if (Size <= (Buffer != null ? ((Array)Buffer).Length : 0))
		    {
		        int Offset = 0;
				WriteStr(ref Buffer, ref Offset, FName);
				WriteStr(ref Buffer, ref Offset, FPassword);
				WriteStr(ref Buffer, ref Offset, FSalt);
				WriteStr(ref Buffer, ref Offset, FPasswordHA1);

		        // Reports the bytes actually written, which can be smaller than the estimate.
		        Size = Offset;
		    }
		}

		public override void SetData(byte[] Value, int Size) 
		{
		    int Offset = 0;
			// Reads in the same order GetData writes. Size is not checked; each ReadStr call
			// advances Offset.
			FName = ReadStr(Value, ref Offset);
			FPassword = ReadStr(Value, ref Offset);
			FSalt = ReadStr(Value, ref Offset);
			FPasswordHA1 = ReadStr(Value, ref Offset);
		}

		public string PasswordHA1
		{
			get
			{
				return FPasswordHA1;
			}
		}

		public TElHTTPSUser(string UserName) : base(UserName)
		{
		}
	}
}
