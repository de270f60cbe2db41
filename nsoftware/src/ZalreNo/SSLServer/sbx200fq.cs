/*
 * Manages a list of TElUniversalUser entries for an SSL server component and moves them to and
 * from files and streams. Per-user methods write or read the raw data blob of the entry at a given
 * index. List methods copy every entry into a temporary password-protected TElUniversalUsers
 * collection, or rebuild the entries from one. The field users either points at the owned list
 * ownUsers or is null, and every save path goes through users being non-null. The string-keyed
 * a7/a8 overrides expose the temp path as the "TempPath" property.
 */
using System;
using System.IO;

using sbx200bn = ZalreNo.Authentication.SBX200BN;
using sbx200hn = ZalreNo.Core.SBX200HN;
using sbx200hz = ZalreNo.Core.SBX200HZ;
using sbx200fp = ZalreNo.SSLServer.SBX200FP;
using sbx200hr = ZalreNo.Core.SBX200HR;
using sbx200hu = ZalreNo.Core.SBX200HU;
using sbx200h1 = ZalreNo.Core.SBX200H1;
using sbx200gu = ZalreNo.Authentication.SBX200GU;

namespace ZalreNo.SSLServer
{
	[sbx200hn("UserManager", 285, "")]
	public class sbx200fq : sbx200hz
	{
		/// <summary>
		/// Has no state of its own; the single instance bve is created by the static constructor,
		/// and its a delegates to the static sbx200fq.a.
		/// </summary>
		public class ge : sbx200hz.gf
		{
			public static readonly sbx200fq.ge bve;
			
			public virtual byte[] a(SBUsers.TElUniversalUser user)
			{
				byte[] result = sbx200fq.a(this, user);
				return result;
			}
			
			protected ge()
			{
			}

			static ge()
			{
				bve = new sbx200fq.ge();
			}
		}

		/// <summary>
		/// Created in the constructor and kept for the component's lifetime; passed to sbx200hu.a
		/// in a9.
		/// </summary>
		protected sbx200bn ownUsers;

		/// <summary>
		/// Either refers to ownUsers or is null, because the setter copies into ownUsers instead of
		/// keeping the caller's object.
		/// </summary>
		protected sbx200bn users;

		protected sbx200fp server;

		protected String tempPath;

		public sbx200bn b()
		{
			sbx200bn result = users;
			return result;
		}

		public void a(sbx200bn value)
		{
			// Assigning the list already held does nothing; a null value empties ownUsers and
			// marks the list as absent.
			if (!object.ReferenceEquals(value, users))
			{
				if (value != null)
				{
					ownUsers.a(value);
					users = ownUsers;
				}
				else
				{
					ownUsers.Clear();
					users = null;
				}
			}
		}

		public String c()
		{
			String result = tempPath;
			return result;
		}

		public void a(String value)
		{
			tempPath = value;
		}

		/// <summary>
		/// The name match ignores case, so "temppath" also reaches GetTempPath; any other name goes
		/// to the base class.
		/// </summary>
		protected override String a7(String name)
		{
			sbx200fq _this = this;
			String result;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				result = _this.bl(_this.GetTempPath());
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		protected override void a8(String name, String value)
		{
			sbx200fq _this = this;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				_this.SetTempPath(_this.bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}
		
		protected String GetTempPath()
		{
			sbx200fq _this = this;
			return _this.c();
		}

		protected void SetTempPath(String value)
		{
			sbx200fq _this = this;
			_this.a(value);
		}
		
		public sbx200fq(System.Object owner, System.Object context)
			: base(owner, context)
		{
			// When the owner is not an sbx200fp, server stays null.
			if (owner is sbx200fp)
			{
				server = (sbx200fp) owner;
			}
			ownUsers = new sbx200bn();
			users = ownUsers;
			tempPath = "";
		}
		
		public override void a9()
		{
			// The owned list is released before the base teardown runs.
			object released = ownUsers;
			sbx200hu.a(ref released);
			ownUsers = (sbx200bn) released;
			base.a9();
		}
		
		[sbx200hr("SaveUser")]
		public void a(int index, String fileName)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			System.IO.Stream stream;
			byte[] data = sbx200fq.ge.bve.a(users.b(index).x());
			// The stream comes from sbx200h1.c and is owned here, so the finally block releases it
			// even if the write fails.
			stream = sbx200h1.c(fileName);
			try
			{
				SBStreams.__Global.StreamWrite(stream, data);
			}
			finally
			{
				object released = stream;
				sbx200hu.a(ref released);
				stream = (System.IO.Stream) released;
			}
		}
		
		[sbx200hr("SaveUserToStream")]
		public void a(int index, Stream stream)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			// Unlike the file overload, the caller keeps ownership of stream, so the empty finally
			// block releases nothing.
			byte[] data = sbx200fq.ge.bve.a(users.b(index).x());
			try
			{
				SBStreams.__Global.StreamWrite(stream, data);
			}
			finally
			{
			}
		}

		[sbx200hr("LoadUser")]
		public void b(int index, String fileName)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			System.IO.Stream stream = sbx200h1.d(fileName);
			try
			{
				byte[] data = SBStreams.__Global.StreamReadAll(stream);
				SBUsers.TElUniversalUser user = users.a(index).x();
				int dataLength;
				// A null read result is handed to SetData with length 0.
				if (data != null)
					dataLength = ((System.Array) data).Length;
				else
					dataLength = 0;
				user.SetData(data, dataLength);
			}
			finally
			{
				object released = stream;
				sbx200hu.a(ref released);
				stream = (System.IO.Stream) released;
			}
		}
		
		[sbx200hr("LoadUserFromStream")]
		public void b(int index, Stream stream)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			try
			{
				byte[] data = SBStreams.__Global.StreamReadAll(stream);
				SBUsers.TElUniversalUser user = users.a(index).x();
				int dataLength;
				if (data != null)
					dataLength = ((System.Array) data).Length;
				else
					dataLength = 0;
				user.SetData(data, dataLength);
			}
			finally
			{
			}
		}

		[sbx200hr("Save")]
		public void a(String fileName, String password)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			int index;
			SBUsers.TElUniversalUsers list = new SBUsers.TElUniversalUsers(null);
			try
			{
				// The loop covers 0 to Count-1: with 3 users last becomes 2, then 3, and the body
				// runs for 0, 1 and 2; with no users last is -1 and the body is skipped.
				int last = ownUsers.get_Count() - 1;
				index = 0;
				if (index <= last)
				{
					last++;
					do
					{
						// Each user is cloned, so the temporary list, which is released in
						// finally, does not hold the live entries.
						list.AddUser(ownUsers.a(index).x().Clone());
						index++;
					}
					while (index != last);
				}
				list.FileName = fileName;
				list.FilePassword = password;
				list.Save();
			}
			finally
			{
				object released = list;
				sbx200hu.a(ref released);
				list = (SBUsers.TElUniversalUsers) released;
			}
		}
		
		[sbx200hr("SaveToStream")]
		public void a(Stream stream, String password)
		{
			if (users == null)
			{
				sbx200hu.b(1048578, "The user list is empty");
			}
			int index;
			SBUsers.TElUniversalUsers list = new SBUsers.TElUniversalUsers(null);
			try
			{
				int last = ownUsers.get_Count() - 1;
				index = 0;
				if (index <= last)
				{
					last++;
					do
					{
						list.AddUser(ownUsers.a(index).x().Clone());
						index++;
					}
					while (index != last);
				}
				list.SaveToStream(stream, password);
			}
			finally
			{
				object released = list;
				sbx200hu.a(ref released);
				list = (SBUsers.TElUniversalUsers) released;
			}
		}

		[sbx200hr("Load")]
		public void b(String fileName, String password)
		{
			// Loading replaces any existing entries, and restores users to ownUsers if the list
			// had been cleared to null.
			ownUsers.Clear();
			if (users == null)
			{
				users = ownUsers;
			}
			int index;
			sbx200gu entry;
			SBUsers.TElUniversalUser user;
			SBUsers.TElUniversalUsers list = new SBUsers.TElUniversalUsers(null);
			try
			{
				list.FileName = fileName;
				list.FilePassword = password;
				list.Load();
				int last = list.Count - 1;
				index = 0;
				if (index <= last)
				{
					last++;
					do
					{
						// Each entry is looked up again by name; a name FindUniversalUser does not
						// resolve is skipped instead of being added.
						user = list.FindUniversalUser(list[index].Name);
						if (user != null)
						{
							entry = new sbx200gu();
							entry.a(user);
							ownUsers.e(entry);
						}
						index++;
					}
					while (index != last);
				}
			}
			finally
			{
				object released = list;
				sbx200hu.a(ref released);
				list = (SBUsers.TElUniversalUsers) released;
			}
		}
		
		[sbx200hr("LoadFromStream")]
		public void b(Stream stream, String password)
		{
			ownUsers.Clear();
			if (users == null)
			{
				users = ownUsers;
			}
			int index;
			sbx200gu entry;
			SBUsers.TElUniversalUser user;
			SBUsers.TElUniversalUsers list = new SBUsers.TElUniversalUsers(null);
			try
			{
				list.LoadFromStream(stream, password);
				int last = list.Count - 1;
				index = 0;
				if (index <= last)
				{
					last++;
					do
					{
						user = list.FindUniversalUser(list[index].Name);
						if (user != null)
						{
							entry = new sbx200gu();
							entry.a(user);
							ownUsers.e(entry);
						}
						index++;
					}
					while (index != last);
				}
			}
			finally
			{
				object released = list;
				sbx200hu.a(ref released);
				list = (SBUsers.TElUniversalUsers) released;
			}
		}
		
		/// <summary>
		/// The first GetData call is made with an empty buffer and size 0, letting GetData report
		/// the size it needs through size. The buffer is then resized, filled by the second call,
		/// trimmed to the final size and returned as a copy. source is not used.
		/// </summary>
		public static byte[] a(sbx200fq.ge source, SBUsers.TElUniversalUser user)
		{
			int size;
			byte[] data = null;
			size = 0;
			SBUtils.__Global.SetLength(ref data, size);
			user.GetData(ref data, ref size);
			SBUtils.__Global.SetLength(ref data, size);
			user.GetData(ref data, ref size);
			SBUtils.__Global.SetLength(ref data, size);
			byte[] result = SBUtils.__Global.CloneArray(data);
			return result;
		}
	}
}
