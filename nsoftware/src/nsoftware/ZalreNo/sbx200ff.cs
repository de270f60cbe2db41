/*
 * Wraps an SBSimpleSSH.TElSimpleSSHClient (brx): before each connection it configures the client
 * from the settings objects, it passes the client's events on to an sbx200fe owner, and it offers
 * connect, exec, send and receive calls. With bsp clear, each call goes straight to brx. With bsp
 * set, Connect only starts the worker bsr, and d() runs the session while bsr exists. Under the ae
 * lock, d() takes queued special commands from ac and outgoing bytes from bss. Under the bsw lock,
 * it appends incoming stdout to bst and stderr to y, where Poll and the Receive methods read them.
 * a(string,int) must run before any Open, and b() returns the object to the idle state that
 * Connect requires.
 */
using System;

namespace nsoftware.ZalreNo
{

	/// <summary>
	/// Builds and owns the SSH client, its key storage, its terminal info and the settings objects,
	/// and gives them out through the accessor methods below.
	/// </summary>
	[sbx200hn("SSHClient", 1541, "")] public class sbx200ff : sbx200hz
	{
		/// <summary>
		/// Set only when the owner passed to the constructor is an sbx200fe; every Fire* call
		/// checks it for null first.
		/// </summary>
		protected internal sbx200fe brw;
		protected internal SBSimpleSSH.TElSimpleSSHClient brx;
		protected internal SBSSHTerm.TElTerminalInfo bry;
		protected internal sbx200jq brz;
		/// <summary>
		/// Memory key storage attached to brx; a(string,int) clears it and adds the client key bsl
		/// before each connection.
		/// </summary>
		protected internal SBSSHKeyStorage.TElSSHMemoryKeyStorage bsa;
		protected internal sbx200ad bsb;
		protected internal sbx200ae bsc;
		protected internal sbx200ew bsd;
		/// <summary>
		/// Receives the server key fingerprint and bits and the negotiated algorithm names and key
		/// lengths, copied in from the client events.
		/// </summary>
		protected internal sbx200et bse;
		protected internal sbx200fg bsf;
		protected internal sbx200aa bsg;
		/// <summary>
		/// bsh, bsi and bsj keep the exit status, message and signal of the last command or closed
		/// session; a(string,int) resets them.
		/// </summary>
		protected internal int bsh;
		protected internal string bsi;
		protected internal string bsj;
		protected internal string bsk;
		/// <summary>
		/// bsl is the client key used for key authentication and bsm is the last server key seen
		/// during key validation.
		/// </summary>
		protected internal sbx200ev bsl;
		protected internal sbx200ev bsm;
		/// <summary>
		/// bsn is the error origin (2 remote, 1 local) and bso the severity (2 fatal, 1 non-fatal),
		/// both set by the error handler.
		/// </summary>
		protected internal int bsn;
		protected internal int bso;
		/// <summary>
		/// bsp selects the background-worker mode; bsq marks a Connect in progress or active and
		/// blocks mode changes and a second Connect.
		/// </summary>
		protected internal bool bsp;
		protected internal bool bsq;
		protected internal sbx200jr bsr;
		/// <summary>
		/// Outgoing queue for worker mode: z counts the valid bytes at the start of bss, and Send
		/// and SendBytes append to it under the ae lock.
		/// </summary>
		protected internal byte[] bss;
		/// <summary>
		/// Incoming buffers for worker mode: bst with count bsu holds stdout and y with count bsv
		/// holds stderr, both guarded by bsw.
		/// </summary>
		protected internal byte[] bst;
		protected internal byte[] y;
		protected internal int z;
		protected internal int bsu;
		protected internal int bsv;
		/// <summary>
		/// Semicolon-separated queue of special commands ("eof", "keepalive", "disconnect") for the
		/// worker, guarded by ae.
		/// </summary>
		protected internal string ac;
		protected internal SBSharedResource.TElSharedResource bsw;
		protected internal SBSharedResource.TElSharedResource ae;
		/// <summary>
		/// Block size, 65200 by default; d() sizes its per-pass receive buffers from it, and it can
		/// be set through the "BlockSize" configuration name.
		/// </summary>
		protected internal int af;

		/// <summary>
		/// Applies a public-key algorithm list such as "A,-B,C" (commas and semicolons both
		/// separate). A leading '-' disables an entry and a leading '+' or none enables it. The
		/// word "all" sets every index 0 to 38 at once, so "-all,A" leaves only A enabled. Each
		/// enabled name found in SSH2PublicStrings gets a priority, starting at 10000 and falling
		/// by one: in the example, A gets 10000, B is disabled, and C gets 9999. Names not in the
		/// table are ignored.
		/// </summary>
		protected internal void a(string value)
		{
			int i, j;
			int prio = 10000;
			String[] sl;
			String s = SBStrUtils.__Global.StringReplace(value,",",";");
			sl = SBStrUtils.__Global.StringSplit(s,';',true);
			if (sl != null)
			{
				for (i = 0; i < sl.Length; i++)
				{
					s = sl[i];
					bool flag = true;
					// The flag is decided from the character at index sbx200hu.j(), but the prefix
					// is then removed from position 0.
					if (s[sbx200hu.j()] == '-')
						flag = false;
					if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+')
						s = SBStrUtils.__Global.StringRemove(s, 0, 1);
					// An exact, case-sensitive match on "all"; the table loop below still runs for
					// this entry.
					if (s == "all")
					{
						for (j=0; j<=38;j++)
						{
							brx.set_PublicKeyAlgorithms((short)j,flag);
						}
					}
					for (j = 0; j <= 38; j++)
					{
						if (SBStrUtils.__Global.StringEquals(s, SBSSHConstants.__Global.SSH2PublicStrings[j],true))
						{
							brx.set_PublicKeyAlgorithms((short)j,flag);
							if (flag)
							{
								brx.set_PublicKeyAlgorithmPriorities((short)j,prio);
								prio--;
							}
							break;
						}
					}
				}
			}
		}



		/// <summary>
		/// Uses the same list rules as the public-key parser above, applied to the key exchange
		/// table SSH2KexStrings with indices 0 to 20.
		/// </summary>
		protected internal void b(string value)
		{
			int i, j;
			int prio = 10000;
			String[] sl;
			String s = SBStrUtils.__Global.StringReplace(value,",",";");
			sl = SBStrUtils.__Global.StringSplit(s,';',true);
			if (sl != null)
			{
				for (i = 0; i < sl.Length; i++)
				{
					s = sl[i];
					bool flag = true;
					if (s[sbx200hu.j()] == '-')
						flag = false;
					if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+')
						s = SBStrUtils.__Global.StringRemove(s, 0, 1);
					if (s == "all")
					{
						for (j=0; j<=20;j++)
						{
							brx.set_KexAlgorithms((short)j,flag);
						}
					}
					for (j = 0; j <= 20; j++)
					{
						if (SBStrUtils.__Global.StringEquals(s, SBSSHConstants.__Global.SSH2KexStrings[j],true))
						{
							brx.set_KexAlgorithms((short)j,flag);
							if (flag)
							{
								brx.set_KexAlgorithmPriorities((short)j,prio);
								prio--;
							}
							break;
						}
					}
				}
			}
		}



		/// <summary>
		/// Uses the same list rules, applied to the cipher table SSH2CipherStrings with indices 0
		/// to 36. Ciphers are enabled through brx's indexer rather than a named setter.
		/// </summary>
		protected internal void c(string value)
		{
			int i, j;
			int prio = 10000;
			String[] sl;
			String s = SBStrUtils.__Global.StringReplace(value,",",";");
			sl = SBStrUtils.__Global.StringSplit(s,';',true);
			if (sl != null)
			{
				for (i = 0; i < sl.Length; i++)
				{
					s = sl[i];
					bool flag = true;
					if (s[sbx200hu.j()] == '-')
						flag = false;
					if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+')
						s = SBStrUtils.__Global.StringRemove(s, 0, 1);
					if (s == "all")
					{
						for (j=0; j<=36;j++)
						{
							brx[(short)j] = flag;
						}
					}
					for (j = 0; j <= 36; j++)
					{
						if (SBStrUtils.__Global.StringEquals(s, SBSSHConstants.__Global.SSH2CipherStrings[j],true))
						{
							brx[(short)j] = flag;
							if (flag)
							{
								brx.set_EncryptionAlgorithmPriorities((short)j,prio);
								prio--;
							}
							break;
						}
					}
				}
			}
		}



		/// <summary>
		/// Uses the same list rules, applied to the MAC table SSH2MacStrings with indices 0 to 20.
		/// </summary>
		protected internal void d(string value)
		{
			int i, j;
			int prio = 10000;
			String[] sl;
			String s = SBStrUtils.__Global.StringReplace(value,",",";");
			sl = SBStrUtils.__Global.StringSplit(s,';',true);
			if (sl != null)
			{
				for (i = 0; i < sl.Length; i++)
				{
					s = sl[i];
					bool flag = true;
					if (s[sbx200hu.j()] == '-')
						flag = false;
					if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+')
						s = SBStrUtils.__Global.StringRemove(s, 0, 1);
					if (s == "all")
					{
						for (j=0; j<=20;j++)
						{
							brx.set_MacAlgorithms((short)j,flag);
						}
					}
					for (j = 0; j <= 20; j++)
					{
						if (SBStrUtils.__Global.StringEquals(s, SBSSHConstants.__Global.SSH2MacStrings[j],true))
						{
							brx.set_MacAlgorithms((short)j,flag);
							if (flag)
							{
								brx.set_MacAlgorithmPriorities((short)j,prio);
								prio--;
							}
							break;
						}
					}
				}
			}
		}



		/// <summary>
		/// Uses the same list rules, applied to the compression table SSH2CompStrings with indices
		/// 0 to 2.
		/// </summary>
		protected internal void e(string value)
		{
			int i, j;
			int prio = 10000;
			String[] sl;
			String s = SBStrUtils.__Global.StringReplace(value,",",";");
			sl = SBStrUtils.__Global.StringSplit(s,';',true);
			if (sl != null)
			{
				for (i = 0; i < sl.Length; i++)
				{
					s = sl[i];
					bool flag = true;
					if (s[sbx200hu.j()] == '-')
						flag = false;
					if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+')
						s = SBStrUtils.__Global.StringRemove(s, 0, 1);
					if (s == "all")
					{
						for (j=0; j<=2;j++)
						{
							brx.set_CompressionAlgorithms((short)j,flag);
						}
					}
					for (j = 0; j <= 2; j++)
					{
						if (SBStrUtils.__Global.StringEquals(s, SBSSHConstants.__Global.SSH2CompStrings[j],true))
						{
							brx.set_CompressionAlgorithms((short)j,flag);
							if (flag)
							{
								brx.set_CompressionAlgorithmPriorities((short)j,prio);
								prio--;
							}
							break;
						}
					}
				}
			}
		}


		/// <summary>
		/// Fills the close statistics from brx's byte counters and the server's close reason.
		/// </summary>
		protected internal void a(Object sender, ref long totalSent, ref long totalReceived, ref string closeReason)
		{
			totalSent = brx.TotalBytesSent;
			totalReceived = brx.TotalBytesReceived;
			closeReason = brx.ServerCloseReason;
		}

		/// <summary>
		/// Records the severity and origin first, so that ag() and an() already hold the new values
		/// when the owner's error event runs. Only fatal errors are then passed to sbx200hu.b.
		/// </summary>
		protected internal void a(Object sender, int errorCode, bool fatal, bool remote)
		{
			if (fatal)
			bso = 2;
			else
			bso = 1;
			if (remote)
			bsn = 2;
			else
			bsn = 1;
			if (brw != null)
			brw.FireError(errorCode,"");
			if (fatal)
			sbx200hu.b(errorCode,"SSH protocol error");
		}

		/// <summary>
		/// Decides whether to accept the server key; validate starts false and is set true only by
		/// the paths below.
		/// </summary>
		protected internal void a(Object sender, SBSSHKeyStorage.TElSSHKey serverKey, ref bool validate)
		{
			validate = false;
			// Keeps a copy of the server key in bsm, which p() exposes, and sends its SHA-256
			// fingerprint and bit size to bse.
			if (bsm == null)
			bsm = new sbx200ev();
			bsm.a(serverKey);
			bse.f(serverKey.FingerprintSHA256String);
			bse.i(serverKey.Bits);
			int i;
			bool flag;
			SBSSHKeyStorage.TElSSHMemoryKeyStorage mk = new SBSSHKeyStorage.TElSSHMemoryKeyStorage(null);
			try
			{
				flag = false;
				// The known-keys file bsk is read only when it is set and exists; a load failure
				// goes to sbx200h1.a.
				if (!SBStrUtils.__Global.StringIsEmpty(bsk) && System.IO.File.Exists(bsk))
				{
					try
					{
						mk.LoadPublic(bsk);
					}
					catch (Exception ex)
					{
						sbx200h1.a(ex, "Unsupported key file format");
					}
				}
				// Searches the known keys from last to first for one with the same algorithm and
				// SHA-1 fingerprint. Events still report the SHA-256 fingerprint.
				for (i = mk.Count - 1; i >= 0; i--)
				{
					if (mk[i].Algorithm == serverKey.Algorithm && SBStrUtils.__Global.StringEquals(mk[i].FingerprintSHA1String,serverKey.FingerprintSHA1String))
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					if (brw != null)
					brw.FireKnownKeyReceived(serverKey.Algorithm,serverKey.Bits,serverKey.FingerprintSHA256String);
					validate = true;
				}
				else if (brw != null)
				{
					// The owner answers through the array pa. A 1 accepts the key for this session
					// only. A 2 also appends the key to bsk with an empty comment, if a path is
					// set. Any other value, or having no owner, leaves the key rejected.
					int[] pa;
					pa = sbx200hu.b(3);
					brw.FireUnknownKeyReceived(serverKey.Algorithm,serverKey.Bits,serverKey.FingerprintSHA256String,pa);
					switch (sbx200hu.a(pa))
					{
						case 1: 
							validate = true;
							break;
						case 2: 
							if (!SBStrUtils.__Global.StringIsEmpty(bsk))
							{
								mk.Add(serverKey);
								mk[mk.Count - 1].Comment = "";
								mk.SavePublic(bsk);
							}
							validate = true;
							break;
					}
				}
			}
			finally
			{
				// The temporary storage goes through sbx200hu.a by reference, the same pattern a9
				// applies to each owned object.
				Object tm = mk;
				sbx200hu.a(ref tm);
				mk = (SBSSHKeyStorage.TElSSHMemoryKeyStorage)tm;
			}
		}

		protected internal void a(Object sender, int authType)
		{
			if (brw != null)
			brw.FireAuthFailed(authType);
		}

		protected internal void a(Object sender)
		{
			if (brw != null)
			brw.FireAuthSucceeded();
		}

		/// <summary>
		/// Type 2 is the same bit that a(string,int) sets when a client key is present; for that
		/// type, three values from bsl are copied into bse before the owner is notified.
		/// </summary>
		protected internal void a(Object sender, int authType, Object data)
		{
			if (authType == 2)
			{
				bse.h(bsl.a7());
				bse.g(bsl.a6());
				bse.j(bsl.a8());
			}
			if (brw != null)
			brw.FireAuthAttempt(authType);
		}

		protected internal void a(Object sender, byte[] text, byte[] language)
		{
			if (brw != null)
			brw.FireBanner(text,language);
		}

		/// <summary>
		/// newPassword and cancel are wrapped by sbx200hu helpers so the owner's event can change
		/// them, and are read back afterwards.
		/// </summary>
		protected internal void a(Object sender, string prompt, ref string newPassword, ref bool cancel)
		{
			if (brw != null)
			{
				string[] ps;
				bool[] pa;
				ps = sbx200hu.o(newPassword);
				pa = sbx200hu.a(cancel);
				brw.FirePasswordChangeRequest(prompt,ps,pa);
				newPassword = sbx200hu.a(ps);
				cancel = sbx200hu.a(pa);
			}
		}

		/// <summary>
		/// Lets the owner decide whether to skip key authentication; the owner's answer is read
		/// back into skip.
		/// </summary>
		protected internal void b(Object sender, SBSSHKeyStorage.TElSSHKey key, ref bool skip)
		{
			if (brw != null)
			{
				bool[] p;
				p = sbx200hu.a(skip);
				brw.FirePrivateKeyNeeded(p);
				key = bsl.bc();
				skip = sbx200hu.a(p);
			}
		}

		/// <summary>
		/// Once authentication starts the algorithms are negotiated, so this copies the chosen
		/// algorithms for each direction into bse. Cipher key lengths come from
		/// SSH2CipherKeyLengths, indexed by cipher id.
		/// </summary>
		protected internal void b(Object sender, int supportedAuths)
		{
			bse.a(brx.EncryptionAlgorithmClientToServer);
			bse.g(SBSSHConstants.__Global.SSH2CipherKeyLengths[brx.EncryptionAlgorithmClientToServer]);
			bse.b(brx.EncryptionAlgorithmServerToClient);
			bse.h(SBSSHConstants.__Global.SSH2CipherKeyLengths[brx.EncryptionAlgorithmServerToClient]);
			bse.c(brx.MacAlgorithmClientToServer);
			bse.d(brx.MacAlgorithmServerToClient);
			bse.e(brx.CompressionAlgorithmClientToServer);
			bse.f(brx.CompressionAlgorithmServerToClient);
			bse.g(brx.KexAlgorithm);
			bse.k(0);
			bse.h(brx.PublicKeyAlgorithm);
		}

		/// <summary>
		/// Stores the text of the server's key exchange lines and its software name.
		/// </summary>
		protected internal void a(Object sender, SBStringList.TElStringList kexLines)
		{
			bse.j(kexLines.Text);
			bse.i(brx.ServerSoftwareName);
		}

		/// <summary>
		/// Exit details are read from the sender before the owner is told. An error close reports 0
		/// and a normal close reports 1; other reasons fire no event.
		/// </summary>
		protected internal void a(Object sender, SBUtils.TSBCloseReason closeReason)
		{
			bsh = (sender as SBSimpleSSH.TElSimpleSSHClient).ExitStatus;
			bsi = (sender as SBSimpleSSH.TElSimpleSSHClient).ExitMessage;
			bsj = (sender as SBSimpleSSH.TElSimpleSSHClient).ExitSignal;
			if (brw != null)
			{
				switch (closeReason)
				{
					case SBUtils.TSBCloseReason.crError: 
						brw.FireDisconnect(0);
						break;
					case SBUtils.TSBCloseReason.crClose: 
						brw.FireDisconnect(1);
						break;
				}
			}
		}

		protected internal void a(Object sender, string command, int index)
		{
			if (brw != null)
			brw.FireCommandStart(command);
		}

		/// <summary>
		/// The command's exit results are kept, so that a later read of bsh, bsi and bsj matches
		/// the last completed command.
		/// </summary>
		protected internal void a(Object sender, string command, int exitStatus, string exitMessage, string exitSignal)
		{
			bsh = exitStatus;
			bsi = exitMessage;
			bsj = exitSignal;
			if (brw != null)
			brw.FireCommandCompleted(command,exitStatus,exitMessage,exitSignal);
		}

		/// <summary>
		/// Resets to idle: closes brx if active, and terminates the worker. bsr is cleared even if
		/// Terminate throws, and bsq is cleared so Connect may run again. Each step ignores its own
		/// exceptions.
		/// </summary>
		protected internal void b()
		{
			try
			{
				if (brx.Active)
				brx.Close(false);
			}
			catch (Exception)
			{
			}
			try
			{
				if (bsr != null)
				{
					try
					{
						bsr.Terminate();
					}
					finally
					{
						bsr = null;
					}
				}
			}
			catch (Exception)
			{
			}
			bsq = false;
		}

		/// <summary>
		/// Creates the worker bound to this instance and resumes it; d() keeps looping only while
		/// bsr is set and not terminated.
		/// </summary>
		protected internal void c()
		{
			bsr = new sbx200jr(this);
			bsr.Resume();
		}



		/// <summary>
		/// Runs the worker-mode session. If Open fails, it clears bsq and returns without
		/// reporting. Each pass then sends either one queued special command or one block of queued
		/// bytes, and drains everything receivable into bst and y. Any exception ends the loop
		/// quietly, and finally clears bsr.
		/// </summary>
		protected internal void d()
		{
			sbx200ff sf = this;
			byte[] rd, ro;
			int es, et, rf, rp;
			int n, n2, ew;
			n = 0;
			n2 = 0;
			try
			{
				try
				{
					try
					{
						brx.Open();
					}
					catch (Exception)
					{
						bsq = false;
						return;
					}
				}
				finally
				{
					// The web tunnel's response headers and body are kept whether or not Open
					// succeeded.
					if (bsb.ad() == 3)
					{
						bsb.g(brx.WebTunnelResponseHeaders.Text);
						bsb.h(brx.WebTunnelResponseBody);
					}
				}
				// Per-pass buffers of af bytes: rd for stdout and ro for stderr.
				rd = new byte[af];
				ro = new byte[af];
				ac = "";
				if (brw != null)
				brw.FireConnect();
				ew = (int)SBUtils.__Global.GetTickCount();
				while (bsr != null && !bsr.Terminated)
				{
					es = 0;
					string sx = "";
					ae.WaitToWrite();
					try
					{
						// A queued special command takes priority over queued bytes.
						// "eof;disconnect" becomes sx = "eof", and "disconnect" stays in ac for
						// the next pass.
						if (!string.IsNullOrEmpty(ac))
						{
							et = SBStrUtils.__Global.StringIndexOf(ac, ';');
							if (et >= 0)
							{
								sx = SBStrUtils.__Global.StringSubstring(ac, 0, et - 0);
								ac = SBStrUtils.__Global.StringSubstring(ac, et + 1);
							}
							else
							{
								sx = ac;
								ac = "";
							}
						}
						else if (z > 0)
						{
							// At most af bytes are sent per pass. With z = 70000 and af = 65200,
							// the pass takes 65200 bytes and moves the remaining 4800 to the front
							// of bss.
							es = (int)SBUtils.__Global.Min(z, rd != null ? rd.Length : 0);
							if (es > 0)
							{
								sbx200hu.a(bss, 0, rd, 0, es);
								sbx200hu.a(bss, es, bss, 0, z - es);
								z -= es;
							}
						}
					}
					finally
					{
						ae.Done();
					}
					// The command or the send runs after ae is released, so Send can keep queueing
					// while the network call blocks.
					if (!string.IsNullOrEmpty(sx))
					{
						sf.m(sx);
					}
					else if (es > 0)
					{
						brx.SendData(rd,0,es);
						ae.WaitToRead();
						try
						{
							// The bytes still queued, read under the lock, are reported to the
							// owner with the bytes sent.
							rf = z;
						}
						finally
						{
							ae.Done();
						}
						if (brw != null)
						brw.FireDataSent(es,rf);
						ew = (int)SBUtils.__Global.GetTickCount();
					}
					// Keeps reading while data arrives within 200 ms. rf and rp are reset to the
					// buffer capacities before each ReceiveData, which replaces them with the
					// counts received.
					while (brx.CanReceive(200))
					{
						rf = rd != null ? rd.Length : 0;
						rp = ro != null ? ro.Length : 0;
						brx.ReceiveData(ref rd,ref rf,ref ro,ref rp);
						bsw.WaitToWrite();
						try
						{
							if (rf > 0)
							{
								// When a buffer is too small it is regrown to the needed size plus
								// 16384 bytes of headroom.
								if ((bst != null ? bst.Length : 0) < bsu + rf)
								bst = sbx200hu.a(bst,bsu + rf + 16384);
								sbx200hu.a(rd,0,bst,bsu,rf);
								bsu += rf;
								n = bsu;
							}
							if (rp > 0)
							{
								if ((y != null ? y.Length : 0) < bsv + rp)
								y = sbx200hu.a(y,bsv + rp + 16384);
								sbx200hu.a(ro,0,y,bsv,rp);
								bsv += rp;
								n2 = bsv;
							}
						}
						finally
						{
							bsw.Done();
						}
						// DataReceived gets channel 0 for stdout or 1 for stderr, the bytes just
						// read, and the total now buffered.
						if (brw != null)
						{
							if (rf > 0)
							brw.FireDataReceived(0,rf,n);
							if (rp > 0)
							brw.FireDataReceived(1,rp,n2);
						}
						ew = (int)SBUtils.__Global.GetTickCount();
					}
					if (brx.ThrottleControl)
					{
						es = (int)SBUtils.__Global.GetTickCount();
						et = (int)SBUtils.__Global.TickDiff((uint)ew, (uint)es);
						if (et > 10000)
						rf = 500;
						else if (et > 2000)
						rf = 300;
						else
						rf = 0;
						SBThreading.__Global.Sleep(0);
					}
					else
					SBThreading.__Global.Sleep(0);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				try
				{}
				finally
				{
					bsr = null;
				}
			}
		}


		/// <summary>
		/// Prepares brx for a new connection, from the settings objects and the key, before any
		/// Open or ExecuteCommand. The previous server key is released and the key storage cleared,
		/// so nothing carries over from an earlier session.
		/// </summary>
		protected internal void a(string address, int port)
		{
			sbx200ff sf = this;
			Object tm;
			if (bsm != null)
			{
				tm = bsm;
				sbx200hu.a(ref tm);
				bsm = (sbx200ev)tm;
			}
			bsa.Clear();
			sf.a(bsd.at());
			sf.b(bsd.au());
			sf.c(bsd.av());
			sf.d(bsd.ay());
			sf.e(bsd.a6());
			brx.AutoAdjustCiphers = bsd.a7();
			brx.CompressionLevel = bsd.a8();
			brx.ForceCompression = bsd.ba();
			brx.DefaultWindowSize = bsd.bb();
			brx.MinWindowSize = bsd.bc();
			brx.MaxSSHPacketSize = bsd.bd();
			brx.ObfuscateHandshake = bsd.be();
			brx.ObfuscationPassword = bsd.bf();
			brx.SoftwareName = bsd.bg();
			brx.RequestPasswordChange = bsd.bh();
			brx.Address = address;
			// A port of 0 means the SSH default, 22.
			if (port == 0)
			brx.Port = 22;
			else
			brx.Port = port;
			// Key authentication (bit 2) is switched on only when a client key is set; otherwise
			// the bit is cleared, and other enabled types are left unchanged.
			if (bsl != null)
			{
				bsa.Add(bsl.bc());
				brx.AuthenticationTypes = brx.AuthenticationTypes | 2;
			}
			else
			{
				brx.AuthenticationTypes = brx.AuthenticationTypes & ~2;
			}
			// Proxy type 4 is passed to sbx200hu.b. Types 1 and 2 use SOCKS, with version 1 for
			// type 2, and with authentication only when a user is given. Type 3 uses the web
			// tunnel. Any other value resets every proxy field, so settings from an earlier
			// connection cannot leak.
			switch (bsb.ad())
			{
				case 4: 
					sbx200hu.b(1048578,"Cannot use the HTTP proxy server");
					break;
				case 1: 
				case 2: 
					brx.UseSocks = bsb.ab();
					brx.SocksUserCode = bsb.s();
					brx.SocksPassword = bsb.t();
					brx.SocksServer = bsb.u();
					brx.SocksPort = bsb.v();
					if (!SBStrUtils.__Global.StringIsEmpty(bsb.s()))
					brx.SocksAuthentication = 1;
					else
					brx.SocksAuthentication = 0;
					brx.SocksUseIPv6 = bsb.ag();
					if (bsb.ad() == 2)
					brx.SocksVersion = 1;
					else
					brx.SocksVersion = 0;
					break;
				case 3: 
					brx.WebTunnelUserId = bsb.s();
					brx.WebTunnelPassword = bsb.t();
					brx.WebTunnelAddress = bsb.u();
					brx.WebTunnelPort = bsb.v();
					brx.WebTunnelRequestHeaders.Text = bsb.w();
					brx.WebTunnelAuthentication = bsb.x();
					break;
				default: 
					brx.UseSocks = false;
					brx.SocksUserCode = "";
					brx.SocksPassword = "";
					brx.SocksServer = "";
					brx.SocksPort = 0;
					brx.SocksAuthentication = 0;
					brx.SocksUseIPv6 = false;
					brx.WebTunnelUserId = "";
					brx.WebTunnelPassword = "";
					brx.WebTunnelAddress = "";
					brx.WebTunnelPort = 0;
					brx.WebTunnelRequestHeaders.Text = "";
					brx.WebTunnelResponseHeaders.Text = "";
					brx.WebTunnelAuthentication = 0;
					break;
			}
			brx.LocalAddress = bsc.s();
			brx.LocalPort = bsc.t();
			brx.SocketTimeout = bsc.r();
			brx.IncomingSpeedLimit = bsc.u();
			brx.OutgoingSpeedLimit = bsc.v();
			brx.UseIPv6 = bsc.w();
			bsh = 0;
			bsi = "";
			bsj = "";
		}

		/// <summary>
		/// Returns the line ending configured on brz, or a single byte 10 when none is set.
		/// </summary>
		protected internal byte[] e()
		{
			byte[] c;
			byte[] eol = brz.bq();
			if ((eol != null ? eol.Length : 0) > 0)
			c = brz.bq();
			else
			{
				c = new byte[1];
				c[0] = 10;
			}
			return c;
		}

		/// <summary>
		/// Guard for the receive paths: it passes while connected, and also after close while
		/// brx.CanReceive(-2) is true, so buffered data can still be read.
		/// </summary>
		protected internal void g()
		{
			if (!brx.Active && !brx.CanReceive(-2))
			sbx200hu.b(1048579,"The client is not connected");
		}

		/// <summary>
		/// Stricter guard for the send paths: brx must be active.
		/// </summary>
		protected internal void i()
		{
			if (!brx.Active)
			sbx200hu.b(1048579,"The client is not connected");
		}

		public string m()
		{
			string result = brx.Username;
			return result;
		}

		public void f(string value)
		{
			brx.Username = value;
		}

		public string n()
		{
			string result = brx.Password;
			return result;
		}

		public void g(string value)
		{
			brx.Password = value;
		}

		public sbx200ev o()
		{
			sbx200ev result = bsl;
			return result;
		}

		/// <summary>
		/// A null clears the key. Otherwise value's key is loaded into bsl, creating bsl if needed;
		/// bsl is never set to value itself.
		/// </summary>
		public void a(sbx200ev value)
		{
			if (value == null)
			{
				if (bsl != null)
				{
					Object tm = bsl;
					sbx200hu.a(ref tm);
					bsl = (sbx200ev)tm;
				}
			}
			else
			{
				if (bsl == null)
				bsl = new sbx200ev();
				bsl.a(value.bc());
			}
		}

		public sbx200ev p()
		{
			sbx200ev result = bsm;
			return result;
		}

		public sbx200ad q()
		{
			sbx200ad result = bsb;
			return result;
		}

		public sbx200ae r()
		{
			sbx200ae result = bsc;
			return result;
		}

		public sbx200ew s()
		{
			sbx200ew result = bsd;
			return result;
		}

		public sbx200fg t()
		{
			sbx200fg result = bsf;
			return result;
		}

		public sbx200aa u()
		{
			sbx200aa result = bsg;
			return result;
		}

		public sbx200et v()
		{
			sbx200et result = bse;
			return result;
		}

		public int w()
		{
			int result = brx.AuthAttempts;
			return result;
		}

		public void a(int value)
		{
			brx.AuthAttempts = value;
		}

		public bool x()
		{
			bool result = brx.Active;
			return result;
		}

		public string aa()
		{
			string result = bsk;
			return result;
		}

		public void h(string value)
		{
			bsk = value;
		}

		public string ab()
		{
			string result = brx.Subsystem;
			return result;
		}

		public void i(string value)
		{
			brx.Subsystem = value;
		}

		public string ad()
		{
			string result = brx.Commands.Text;
			return result;
		}

		public void j(string value)
		{
			brx.Commands.Text = value;
		}

		public int ag()
		{
			int result = bsn;
			return result;
		}

		public new void b([sbx200ht("ErrorOriginType")] int value)
		{
			bsn = value;
		}

		public int an()
		{
			int result = bso;
			return result;
		}

		public void c([sbx200ht("ErrorSeverityType")] int value)
		{
			bso = value;
		}

		public bool ao()
		{
			bool result = bsp;
			return result;
		}

		/// <summary>
		/// The mode cannot change while bsq is set, because d() and the worker-mode reads depend on
		/// it for the whole session.
		/// </summary>
		public void a(bool value)
		{
			if (bsq)
			sbx200hu.b(34603010,"Cannot change mode when active");
			else
			bsp = value;
		}

		public bool ap()
		{
			bool result = brx.SendCommandEOF;
			return result;
		}

		public void b(bool value)
		{
			brx.SendCommandEOF = value;
		}

		public bool aq()
		{
			bool result = brx.ThrottleControl;
			return result;
		}

		public void c(bool value)
		{
			brx.ThrottleControl = value;
		}

		/// <summary>
		/// The charset accessors return fixed values and their setters ignore the input; the
		/// configuration names LocalCharset and RemoteCharset reach them.
		/// </summary>
		public string @as()
		{
			string result = "";
			return result;
		}

		public void k(string value)
		{
		}

		public string at()
		{
			string result = "";
			return result;
		}

		public void l(string value)
		{
		}

		public string au()
		{
			string result = "";
			return result;
		}

		public string av()
		{
			string result = "";
			return result;
		}

		public int ay()
		{
			int result = 0;
			return result;
		}

		/// <summary>
		/// Performs one special command on the live connection. It is called by d() for queued
		/// commands and directly in non-worker mode. "disconnect" goes through a6, which also
		/// resets the state. sbx200m exceptions propagate unchanged; others go to sbx200h1.a with
		/// the write-failure code.
		/// </summary>
		public void m(string special)
		{
			sbx200ff sf = this;
			sf.i();
			string c;
			c = SBStrUtils.__Global.StringToLower(special);
			try
			{
				if (c == "eof")
				{
					brx.SendEOF();
				}
				else if (c == "keepalive")
				{
					brx.SendKeepAlive();
				}
				else if (c == "disconnect")
				{
					sf.a6();
				}
				else
				{
					sbx200hu.b(1048577,"Unsupported special character");
				}
			}
			catch (sbx200m)
			{
				throw;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex, 1048834, "Failed to write data to the connection");
			}
		}

		/// <summary>
		/// Closes, ignoring errors, and then always runs b(), so bsq and the worker are reset even
		/// when Close fails.
		/// </summary>
		public void a6()
		{
			sbx200ff sf = this;
			try
			{
				try
				{
					brx.Close(true);
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				sf.b();
			}
		}


		/// <summary>
		/// Reads configuration values by name: ErrorOrigin, ErrorSeverity, SendCommandEOF,
		/// ThrottleControl, the two charsets and BlockSize. Other names go to the base class.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200ff sf = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "ErrorOrigin"))
			{
				result = ((sbx200s)sf).f(sf.a7());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ErrorSeverity"))
			{
				result = ((sbx200s)sf).f(sf.a8());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SendCommandEOF"))
			{
				result = sf.ai(sf.ba());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ThrottleControl"))
			{
				result = sf.ai(sf.bb());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "LocalCharset"))
			{
				result = sf.bc();
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RemoteCharset"))
			{
				result = sf.bd();
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockSize"))
			{
				result = ((sbx200s)sf).f(sf.af);
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		/// <summary>
		/// Writes the same configuration names; numeric and boolean values pass the current value
		/// as the second argument. A new BlockSize affects only buffers allocated later, such as rd
		/// and ro in the next d().
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200ff sf = this;
			if (SBStrUtils.__Global.StringEquals(name, "ErrorOrigin"))
			{
				sf.d((int)((sbx200s)sf).a(value, (long)sf.a7()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ErrorSeverity"))
			{
				sf.f((int)((sbx200s)sf).a(value, (long)sf.a8()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SendCommandEOF"))
			{
				sf.d(sf.b(value, sf.ba()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ThrottleControl"))
			{
				sf.e(sf.b(value, sf.bb()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "LocalCharset"))
			{
				sf.n(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RemoteCharset"))
			{
				sf.o(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockSize"))
			{
				sf.af = (int)((sbx200s)sf).a(value, (long)sf.af);
			}
			else
			{
				base.a8(name, value);
			}
		}


		/// <summary>
		/// These accessors join the configuration names above to the public getters and setters,
		/// for example ErrorOrigin to ag() and b(int).
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected int a7()
		{
			sbx200ff sf = this;
			return sf.ag();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void d(int value)
		{
			sbx200ff sf = this;
			sf.b(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected int a8()
		{
			sbx200ff sf = this;
			return sf.an();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void f(int value)
		{
			sbx200ff sf = this;
			sf.c(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected bool ba()
		{
			sbx200ff sf = this;
			return sf.ap();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void d(bool value)
		{
			sbx200ff sf = this;
			sf.b(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected bool bb()
		{
			sbx200ff sf = this;
			return sf.aq();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void e(bool value)
		{
			sbx200ff sf = this;
			sf.c(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bc()
		{
			sbx200ff sf = this;
			return sf.@as();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void n(string value)
		{
			sbx200ff sf = this;
			sf.k(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bd()
		{
			sbx200ff sf = this;
			return sf.at();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void o(string value)
		{
			sbx200ff sf = this;
			sf.l(value);
		}


		/// <summary>
		/// Builds the object graph. Each brx event is bound to the handler overload whose
		/// parameters match it. Each buffer starts at af (65200) bytes with a count of zero.
		/// </summary>
		public sbx200ff(Object owner, Object param) : base(owner,param)
		{
			if (owner is sbx200fe)
			brw = (sbx200fe)owner;
			bsa = new SBSSHKeyStorage.TElSSHMemoryKeyStorage(null);
			bry = new SBSSHTerm.TElTerminalInfo(null);
			brx = new SBSimpleSSH.TElSimpleSSHClient();
			brx.KeyStorage = bsa;
			brx.TerminalInfo = bry;
			brx.OnError += a;
			brx.OnKeyValidate += a;
			brx.OnAuthenticationFailed += a;
			brx.OnAuthenticationSuccess += a;
			brx.OnAuthenticationAttempt += a;
			brx.OnBanner += a;
			brx.OnPasswordChangeRequest += a;
			brx.OnPrivateKeyNeeded += b;
			brx.OnAuthenticationStart += b;
			brx.OnKexInitReceived += a;
			brx.OnCloseConnection += a;
			brx.OnSendCommandRequest += a;
			brx.OnCommandCompleted += a;
			// brz is built on brx, and bsf is then given brz.
			brz = new sbx200jq(brx);
			bsb = new sbx200ad();
			bsc = new sbx200ae();
			bsd = new sbx200ew();
			bse = new sbx200et();
			bse.a(new sbx200jm(a));
			bsf = new sbx200fg();
			bsf.a((Object)brz);
			bsg = new sbx200aa();
			bsw = new SBSharedResource.TElSharedResource();
			ae = new SBSharedResource.TElSharedResource();
			bsl = null;
			bsm = null;
			bsp = false;
			bsq = false;
			af = 65200;
			bss = new byte[af];
			bst = new byte[af];
			y = new byte[af];
			z = 0;
			bsu = 0;
			bsv = 0;
			bsh = 0;
			bsi = "";
			bsj = "";
		}

		/// <summary>
		/// Disposes the owned objects. bsf.p() runs and brz is dropped before brx is handled,
		/// because bsf was given brz, which was built on brx. The keys are handled only when set,
		/// and the locks are handled last before the base class.
		/// </summary>
		public override void a9()
		{
			bsf.p();
			brz = null;
			Object tm;
			tm = bsf;
			sbx200hu.a(ref tm);
			bsf = (sbx200fg)tm;
			tm = brx;
			sbx200hu.a(ref tm);
			brx = (SBSimpleSSH.TElSimpleSSHClient)tm;
			tm = bsa;
			sbx200hu.a(ref tm);
			bsa = (SBSSHKeyStorage.TElSSHMemoryKeyStorage)tm;
			tm = bry;
			sbx200hu.a(ref tm);
			bry = (SBSSHTerm.TElTerminalInfo)tm;
			tm = bsb;
			sbx200hu.a(ref tm);
			bsb = (sbx200ad)tm;
			tm = bsc;
			sbx200hu.a(ref tm);
			bsc = (sbx200ae)tm;
			tm = bsd;
			sbx200hu.a(ref tm);
			bsd = (sbx200ew)tm;
			tm = bse;
			sbx200hu.a(ref tm);
			bse = (sbx200et)tm;
			tm = bsg;
			sbx200hu.a(ref tm);
			bsg = (sbx200aa)tm;
			if (bsm != null)
			{
				tm = bsm;
				sbx200hu.a(ref tm);
				bsm = (sbx200ev)tm;
			}
			if (bsl != null)
			{
				tm = bsl;
				sbx200hu.a(ref tm);
				bsl = (sbx200ev)tm;
			}
			tm = bsw;
			sbx200hu.a(ref tm);
			bsw = (SBSharedResource.TElSharedResource)tm;
			tm = ae;
			sbx200hu.a(ref tm);
			ae = (SBSharedResource.TElSharedResource)tm;
			base.a9();
		}


		/// <summary>
		/// Validates the address and the idle state, configures brx, and passes it to the inherited
		/// hook. bsq is set before opening. In worker mode it only starts the worker, so connection
		/// failures are not reported here. Otherwise it opens directly, and on failure calls b()
		/// and passes the exception to sbx200h1.a.
		/// </summary>
		[sbx200hr("Connect")] public void b(string address, int port)
		{
			sbx200ff sf = this;
			if (sbx200hu.u(address))
			sbx200hu.b(1048577,"No address specified");
			if (brx.Active)
			sbx200hu.b(1048579,"The component is already connected");
			if (bsq)
			sbx200hu.b(34603010,"Component is in working state");
			sf.a(address,port);
			sf.a(0, "SSHClient.BeforeOpen.SSHClient",(Object)brx);
			bsq = true;
			if (bsp)
			{
				sf.c();
			}
			else
			{
				try
				{
					try
					{
						brx.Open();
					}
					catch (Exception ex)
					{
						sf.b();
						sbx200h1.a(ex, "Connection failed");
					}
				}
				finally
				{
					if (bsb.ad() == 3)
					{
						bsb.g(brx.WebTunnelResponseHeaders.Text);
						bsb.h(brx.WebTunnelResponseBody);
					}
				}
			}
		}


		/// <summary>
		/// In worker mode, "disconnect" is queued for d(). Because d() takes specials before queued
		/// bytes, it can run before earlier Send data has gone out.
		/// </summary>
		[sbx200hr("Disconnect")] public void be()
		{
			sbx200ff sf = this;
			if (!brx.Active)
			sbx200hu.b(1048579,"The client is not connected");
			if (bsp)
			{
				ae.WaitToWrite();
				try
				{
					if (!string.IsNullOrEmpty(ac))
					ac = ac + ";" + "disconnect";
					else
					ac = "disconnect";
				}
				finally
				{
					ae.Done();
				}
			}
			else
			{
				sf.a6();
			}
		}


		/// <summary>
		/// Runs a single command without setting bsq or calling Open; the exchange happens inside
		/// brx.ExecuteCommand. With wantStdout, the output comes from the overload taking
		/// wantStderr; otherwise the ref overload fills output, which is passed through sbx200hu.a.
		/// </summary>
		[sbx200hr("ConnectAndExec")] public byte[] a(string address, int port, string command, bool wantStdout, bool wantStderr)
		{
			sbx200ff sf = this;
			if (sbx200hu.u(address))
			sbx200hu.b(1048577,"No address specified");
			if (brx.Active)
			sbx200hu.b(1048579,"The component is already connected");
			if (bsq)
			sbx200hu.b(34603010,"Component is in working state");
			sf.a(address,port);
			sf.a(0, "SSHClient.BeforeExecuteCommand.SSHClient",(Object)brx);
			byte[] c = default(byte[]);
			try
			{
				if (wantStdout)
				{
					c = brx.ExecuteCommand(command,wantStderr);
				}
				else
				{
					byte[] output;
					output = new byte[0];
					brx.ExecuteCommand(command,ref output);
					c = sbx200hu.a(output);
				}
			}
			catch (sbx200m)
			{
				throw;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex, 34603011, "Command execution failed");
			}
			return c;
		}


		/// <summary>
		/// Queues "keepalive" in worker mode, otherwise sends it at once through m().
		/// </summary>
		[sbx200hr("Ping")] public void bf()
		{
			sbx200ff sf = this;
			if (!brx.Active)
			sbx200hu.b(1048579,"The client is not connected");
			if (bsp)
			{
				ae.WaitToWrite();
				try
				{
					if (!string.IsNullOrEmpty(ac))
					ac = ac + ";" + "keepalive";
					else
					ac = "keepalive";
				}
				finally
				{
					ae.Done();
				}
			}
			else
			{
				sf.m("keepalive");
			}
		}


		/// <summary>
		/// Requires an active session through bsq. In worker mode it checks the buffered counts,
		/// sleeps the full timeout once if both are zero, and checks again; new data does not end
		/// the sleep early. In direct mode it uses CanReceive, and on an exception still returns
		/// true if CanReceive(-2) does.
		/// </summary>
		[sbx200hr("Poll")] public bool g(int timeout)
		{
			sbx200ff sf = this;
			sf.g();
			if (!bsq)
			sbx200hu.b(34603010,"Component is in working state");
			bool c = default;
			if (bsp)
			{
				bsw.WaitToRead();
				try
				{
					c = bsu > 0 ||  bsv > 0;
				}
				finally
				{
					bsw.Done();
				}
				if (!c)
				{
					SBThreading.__Global.Sleep(timeout);
					bsw.WaitToRead();
					try
					{
						c = bsu > 0 ||  bsv > 0;
					}
					finally
					{
						bsw.Done();
					}
				}
			}
			else
			{
				try
				{
					c = brx.CanReceive(timeout);
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					if (brx.CanReceive(-2))
					c = true;
					else
					sbx200h1.a(ex, 1048833, "Failed to read data from the connection");
				}
			}
			return c;
		}


		/// <summary>
		/// In worker mode it takes all buffered stdout, decoded as UTF-8 or as one byte per
		/// character, and empties bst. stderr is left in y. The write lock is needed because bsu
		/// changes.
		/// </summary>
		[sbx200hr("Receive")] public string bg()
		{
			sbx200ff sf = this;
			sf.g();
			string c = default;
			if (bsp)
			{
				bsw.WaitToWrite();
				try
				{
					if (bsu > 0)
					{
						if (brx.UseUTF8)
						c = SBStrUtils.__Global.UTF8ToStr(SBUtils.__Global.CloneArray(bst, 0, bsu));
						else
						c = SBUtils.__Global.StringOfBytes(bst, 0, bsu);
						bsu = 0;
					}
					else
					c = "";
				}
				finally
				{
					bsw.Done();
				}
			}
			else
			{
				try
				{
					c = brx.ReceiveText();
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048833, "Failed to read data from the connection");
				}
			}
			return c;
		}


		/// <summary>
		/// In worker mode it returns up to maxLength bytes and shifts the rest down. With bsu = 100
		/// and maxLength = 30, it returns 30 bytes and leaves 70. In direct mode it reads stdout
		/// only, passing a null stderr buffer, and trims the result to the count read.
		/// </summary>
		[sbx200hr("ReceiveBytes")] public byte[] h(int maxLength)
		{
			sbx200ff sf = this;
			sf.g();
			int n, et, rq;
			byte[] rf, rr;
			if (bsp)
			{
				bsw.WaitToWrite();
				try
				{
					if (bsu > 0)
					{
						rq = (int)SBUtils.__Global.Min(maxLength,bsu);
						rr = new byte[rq];
						sbx200hu.a(bst,0,rr,0,rq);
						sbx200hu.a(bst,rq,bst,0,bsu - rq);
						bsu -= rq;
					}
					else
					rr = sbx200hu.g();
				}
				finally
				{
					bsw.Done();
				}
			}
			else
			{
				et = 0;
				n = maxLength;
				rr = new byte[n];
				rf = null;
				try
				{
					brx.ReceiveData(ref rr,ref n,ref rf,ref et);
					rr = sbx200hu.a(rr,n);
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048833, "Failed to read data from the connection");
				}
			}
			return rr;
		}


		/// <summary>
		/// Stream 0 reads stdout and any other value reads stderr, both from the worker buffers and
		/// in direct mode.
		/// </summary>
		[sbx200hr("ReceiveFrom")] public string i(int stream)
		{
			sbx200ff sf = this;
			sf.g();
			string c = default;
			if (bsp)
			{
				bsw.WaitToWrite();
				try
				{
					if (stream == 0)
					{
						if (bsu > 0)
						{
							if (brx.UseUTF8)
							c = SBStrUtils.__Global.UTF8ToStr(SBUtils.__Global.CloneArray(bst, 0, bsu));
							else
							c = SBUtils.__Global.StringOfBytes(bst, 0, bsu);
							bsu = 0;
						}
						else
						c = "";
					}
					else if (bsv > 0)
					{
						if (brx.UseUTF8)
						c = SBStrUtils.__Global.UTF8ToStr(SBUtils.__Global.CloneArray(y, 0, bsv));
						else
						c = SBUtils.__Global.StringOfBytes(y, 0, bsv);
						bsv = 0;
					}
					else
					c = "";
				}
				finally
				{
					bsw.Done();
				}
			}
			else
			{
				try
				{
					if (stream == 0)
					{
						c = brx.ReceiveText();
					}
					else
					{
						c = brx.ReceiveExtendedText();
					}
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048833, "Failed to read data from the connection");
				}
			}
			return c;
		}


		/// <summary>
		/// The same as ReceiveBytes with a stream choice. In direct mode, stderr is read by
		/// swapping the argument pairs of ReceiveData.
		/// </summary>
		[sbx200hr("ReceiveBytesFrom")] public byte[] a(int stream, int maxLength)
		{
			sbx200ff sf = this;
			sf.g();
			int n, et, rq;
			byte[] rf, rr;
			if (bsp)
			{
				bsw.WaitToWrite();
				try
				{
					if (stream == 0)
					{
						if (bsu > 0)
						{
							rq = (int)SBUtils.__Global.Min(maxLength,bsu);
							rr = new byte[rq];
							sbx200hu.a(bst,0,rr,0,rq);
							sbx200hu.a(bst,rq,bst,0,bsu - rq);
							bsu -= rq;
						}
						else
						rr = sbx200hu.g();
					}
					else if (bsv > 0)
					{
						rq = (int)SBUtils.__Global.Min(maxLength,bsv);
						rr = new byte[rq];
						sbx200hu.a(y,0,rr,0,rq);
						sbx200hu.a(y,rq,y,0,bsv - rq);
						bsv -= rq;
					}
					else
					rr = sbx200hu.g();
				}
				finally
				{
					bsw.Done();
				}
			}
			else
			{
				n = maxLength;
				et = 0;
				rr = new byte[n];
				rf = null;
				try
				{
					if (stream == 0)
					{
						brx.ReceiveData(ref rr,ref n,ref rf,ref et);
						rr = sbx200hu.a(rr,n);
					}
					else
					{
						brx.ReceiveData(ref rf,ref et,ref rr,ref n);
						rr = sbx200hu.a(rr,n);
					}
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048833, "Failed to read data from the connection");
				}
			}
			return rr;
		}


		/// <summary>
		/// In worker mode it encodes the text, adds the line ending if asked, and appends both to
		/// bss for d() to send. If bss has 65200 bytes with z = 65000, appending 300 grows it to
		/// 65300 + 16384 = 81684. In direct mode the text and the line ending go out in two calls.
		/// </summary>
		[sbx200hr("Send")] public void a(string text, bool appendEol)
		{
			sbx200ff sf = this;
			sf.i();
			byte[] c;
			if (bsp)
			{
				byte[] rp, rq;
				int n, et;
				if (brx.UseUTF8)
				rp = SBStrUtils.__Global.StrToUTF8(text);
				else
				rp = SBUtils.__Global.BytesOfString(text);
				if (appendEol)
				rq = sf.e();
				else
				rq = sbx200hu.g();
				n = rp != null ? rp.Length : 0;
				et = rq != null ? rq.Length : 0;
				if (n + et > 0)
				{
					ae.WaitToWrite();
					try
					{
						if (z + n + et > (bss != null ? bss.Length : 0))
						bss = sbx200hu.a(bss,z + n + et + 16384);
						if (n > 0)
						sbx200hu.a(rp,0,bss,z,n);
						if (et > 0)
						sbx200hu.a(rq,0,bss,z + n,et);
						z += n;
						z += et;
					}
					finally
					{
						ae.Done();
					}
				}
			}
			else
			{
				try
				{
					brx.SendText(text);
					if (appendEol)
					{
						c = sf.e();
						if ((c != null ? c.Length : 0) > 0)
						brx.SendData(c,0,c.Length);
					}
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048834, "Failed to write data to the connection");
				}
			}
		}


		/// <summary>
		/// In worker mode it appends the bytes to bss, growing it the same way as Send; empty or
		/// null data queues nothing. In direct mode it sends at once.
		/// </summary>
		[sbx200hr("SendBytes")] public void a(byte[] data)
		{
			sbx200ff sf = this;
			sf.i();
			if (bsp)
			{
				int n;
				n = data != null ? data.Length : 0;
				if (n > 0)
				{
					ae.WaitToWrite();
					try
					{
						if (z + n > (bss != null ? bss.Length : 0))
						bss = sbx200hu.a(bss,z + n + 16384);
						sbx200hu.a(data,0,bss,z,n);
						z += n;
					}
					finally
					{
						ae.Done();
					}
				}
			}
			else
			{
				try
				{
					brx.SendData(data,0,data != null ? data.Length : 0);
				}
				catch (sbx200m)
				{
					throw;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, 1048834, "Failed to write data to the connection");
				}
			}
		}


		/// <summary>
		/// Unsupported names are rejected before queueing, so d() only finds the three accepted
		/// commands in ac. The lowercased name is queued; in direct mode the original string is
		/// passed, and m() lowercases it again.
		/// </summary>
		[sbx200hr("SendSpecial")] public void p(string special)
		{
			sbx200ff sf = this;
			sf.i();
			string x;
			x = SBStrUtils.__Global.StringToLower(special);
			if (x != "eof" && x != "disconnect" && x != "keepalive")
			sbx200hu.b(1048577,"Unsupported special character");
			if (bsp)
			{
				ae.WaitToWrite();
				try
				{
					if (!string.IsNullOrEmpty(ac))
					ac = ac + ";" + x;
					else
					ac = x;
				}
				finally
				{
					ae.Done();
				}
			}
			else
			{
				sf.m(special);
			}
		}


	} /* of sbx200ff */
}
