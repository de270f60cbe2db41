/*
 * Keeps a user collection whose self-built members are SSH users and checks SSH keys by user name.
 * DoCreateNewUser and AddUniversalUser both build TElSSHUser objects, the latter taking its
 * settings from a universal user. IsValidSSHKey holds the collection lock while it finds the user
 * and asks it to check the key.
 */
using SBUtils;
using SBIdentity;
using SBUsers;
using SBProviders;
using SBCustomCertStorage;
using SBBaseClasses;
using SBPKCS7;
using SBCMSUtils;
using SBCMS;
using SBSSHTransport;
using SBSSHConstants;
using SBSSHCommon;
using SBSSHProcessors;
using SBPublicKeyCrypto;
using SBX509;
using SBSSHEventArgs;
using SBSSHHostKeyStorage;
using SBSSHKeyStorage;
using SBSSHAgentCommon;
using System.Threading;

namespace SBSSHCommon {
    public class TElSSHUsers : TElUsers
	{
        /// <summary>
        /// Creates a new user.
        /// </summary>
        protected internal override TElCustomUser DoCreateNewUser()
        {
            TElCustomUser Result = new TElSSHUser("");
            return Result;
        }

        public override void AddUniversalUser(TElUniversalUser User)
		{
            TElSSHUser tmp = new TElSSHUser(User.Name);
            tmp.Assign(User);
            AddUser(tmp);
		}

		/// <summary>
		/// Returns the SSH user with the specified name.
		/// </summary>
		public TElSSHUser FindSSHUser(string UserName)
		{
			TElCustomUser tmp = FindUser(UserName);
			// A user stored under the name but not of SSH type gives null, just as a missing name
			// does.
			return tmp is TElSSHUser ? (TElSSHUser)tmp : null;
		}
	
		public bool IsValidSSHKey(string UserName, TElSSHKey Key)
		{
			bool tempResult;
			Lock();
			// The finally releases the lock even when the key check throws.
			try
			{
				TElSSHUser User = FindSSHUser(UserName);
				if (!(User == null))
				{
					tempResult = User.IsValidSSHKey(Key);
				}
				else
				{
					// An unknown or non-SSH user name means the key is rejected.
					tempResult = false;
				}
			}
			finally
			{
				Unlock();
			}
			return tempResult;
		}

        public TElSSHUsers(TSBComponentBase AOwner) : base(AOwner)
        {
        }
    }
}
