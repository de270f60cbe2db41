/*
 * Represents a user that adds an optional SSH public key and a base path to the common user
 * fields. Assign copies these from SSH or universal users, and Clone is built on Assign. GetData
 * and SetData write and read the fields in one fixed order, and IsValidSSHKey compares key
 * fingerprints.
 */
using System;

using SBSSHKeyStorage;
using SBUsers;
using SBUtils;
using SBStrUtils;
using static SBUtils.__Global;
using static SBStrUtils.__Global;

namespace SBSSHCommon
{
	/// <summary>
	/// SSH user class.
	/// Used internally.
	/// </summary>
	public class TElSSHUser : TElCustomUser
	{
		/// <summary>
		/// Owned by this user: Assign replaces or frees it, and Destroy frees it.
		/// </summary>
		protected internal TElSSHKey FSSHKey;
		protected internal string FBasePath; // unicode
		public TElSSHUser(string UserName) : base(UserName)
		{

			FBasePath = EmptyString;
		}

		public override void Destroy()
		{
			object tmp0 = FSSHKey;
			FreeAndNil(ref tmp0);
			FSSHKey = (TElSSHKey)tmp0;
			ReleaseString(ref FBasePath);
            base.Destroy();
		}

		public override TElCustomUser Clone()
		{
			TElSSHUser Self = this;
			// Only the name goes to the constructor; Assign then copies the rest.
			TElCustomUser Result = new TElSSHUser(Self.Name);
			Result.Assign(this);
			return Result;
		}

		public override void Assign(TElCustomUser User)
		{
			TElSSHKey SSHKey;
			byte[] b;

			base.Assign(User);

			object temp1 = User;

			if (temp1 is TElSSHUser)
			{
				FBasePath = (User as TElSSHUser).BasePath;

				// The source's key is cloned so that each user holds its own instance.
				if ((User as TElSSHUser).SSHKey != null)
				{
					// do not assign because we must clone
					FSSHKey = (User as TElSSHUser).SSHKey.Clone();
				}
				else
				{

					// The source has no key, so any key held here is freed to match.
					if (FSSHKey != null)
					{
						object tmp0;
						tmp0 = FSSHKey;
						FreeAndNil(ref tmp0);
						FSSHKey = (TElSSHKey)tmp0;
					}

				}

			}
			else
			{
				if (temp1 is TElUniversalUser)
				{
					FBasePath = (User as TElUniversalUser).BasePath;

					if (((User as TElUniversalUser).SSHKey != null) && ((User as TElUniversalUser).SSHKey.Length > 0))
					{
						SSHKey = new TElSSHKey();

						try
						{
							b = (User as TElUniversalUser).SSHKey;
							// A return of 0 means the bytes parsed. Any other value throws, and
							// the catch below handles it, so a bad key leaves this user with no
							// key and no exception escapes.
							if (SSHKey.LoadPublicKey(b, b?.Length??0) == 0)
							{
								FSSHKey = SSHKey;
							}
							else
							{
								throw new EElSSHError("Invalid key format");
							}
						}
						catch
						{
							object tmp1 = SSHKey;
							FreeAndNil(ref tmp1);
							SSHKey = (TElSSHKey)tmp1;

							object tmp2 = FSSHKey;
							FreeAndNil(ref tmp2);
							FSSHKey = (TElSSHKey)tmp2;
						}

					}
					else
					{
						if (FSSHKey != null)
						{
							object tmp3 = FSSHKey;
							FreeAndNil(ref tmp3);
							FSSHKey = (TElSSHKey)tmp3;
						}

					}
				}
			}
		}

		public override void GetData(ref byte[] Buffer, ref int Size)
		{
			TElSSHUser Self = this;
			string s = null;
			int i, sz;
			byte[] b = null;

			sz = 0;
			// This first call is made only to set sz, the blob length used in Size and in the
			// record.
			if (FSSHKey != null)
			{
				SetLength(ref b, 0);
				FSSHKey.SavePublicKeyToBlob(ref s, b, 0, ref sz);
			}

			// Example: name "bob", with empty password, salt and base path and no key, gives 12 +
			// 6 + 4 = 22.
			Size = 12 + ((FName != null)?FName.Length:0) * 2 + ((FPassword != null)?FPassword.Length:0) * 2 + ((FSalt != null)?FSalt.Length:0) * 2 + ((FBasePath != null)?FBasePath.Length:0) * 2 + 4 + sz;

			// If Buffer is null or too short, nothing is written and only Size is returned, so a
			// caller can ask for the size first.
			if (Size <= ((Buffer != null)?Buffer.Length:0))
			{
				i = 0;
				Self.WriteStr(ref Buffer, ref i, FName);
				Self.WriteStr(ref Buffer, ref i, FPassword);
				Self.WriteStr(ref Buffer, ref i, FSalt);
				Self.WriteStr(ref Buffer, ref i, FBasePath);
				// The blob length is written before the blob so SetData knows how many bytes to
				// read; 0 means no key.
				Self.WriteInt(ref Buffer, ref i, sz);
				if (FSSHKey != null)
				{
					SetLength(ref b, sz);
					FSSHKey.SavePublicKeyToBlob(ref s, b, 0, ref sz);
					SBMove(b, 0, Buffer, i, sz);
					i += sz;
				}

			}

		}

		public override void SetData(byte[] Value, int Size)
		{
			TElSSHUser Self = this;
			int i;

			i = 0;

			FName = Self.ReadStr(Value, ref i);
			FPassword = Self.ReadStr(Value, ref i);
			FSalt = Self.ReadStr(Value, ref i);
			FBasePath = Self.ReadStr(Value, ref i);

			var sz = Self.ReadInt(Value, ref i);

			// If sz is 0 or less, no key is read and any current FSSHKey is kept.
			if (sz > 0)
			{
				FSSHKey = new TElSSHKey();
				FSSHKey.LoadPublicKeyFromBlob("", Value, i, sz);
				i += sz;
			}
		}

		public bool IsValidSSHKey(TElSSHKey Key)
		{
			TElSSHUser Self = this;
			// Keys match by their SHA-1 fingerprint string; the result is false when this user has
			// no key.
			bool Result = (Self.SSHKey != null) && StringEquals(Self.SSHKey.FingerprintSHA1String, Key.FingerprintSHA1String);
			return Result;
		}

    public TElSSHKey SSHKey { get { return FSSHKey; } }

    public string BasePath { get { return FBasePath; } }
	}

}
