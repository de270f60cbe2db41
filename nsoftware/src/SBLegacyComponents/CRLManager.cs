/*
 * Keeps one CRL and one CA certificate. It loads the CRL from a file, stream, byte array or URL,
 * edits its revocation entries, writes it out using the CA certificate, whose private key must be
 * present, and validates it against that certificate. Loading replaces the held crl. The entry,
 * lookup, save and validate methods all require a CRL, and saving and Validate also require the
 * certificate. At load, add, save and validate, the affected list or certificate is passed with a
 * fixed name string to the call a. SelectEntry fills the one reused entryInfo and points
 * selectedEntry at it.
 */
using System;
using System.IO;

namespace SBLegacyComponents
{
	[sbx200hn("CRLManager", 266, "")]
	public class CRLManager : sbx200hz
	{
		protected sbx200v caCertificate;
		protected CRL crl;
		protected CRLEntryInfo entryInfo;
		protected CRLEntryInfo selectedEntry;
		protected sbx200aa settings;

		public sbx200v GetCACertificate()
		{
			return caCertificate;
		}

		public void SetCACertificate(sbx200v value)
		{
			// Setting the same reference again does nothing. Otherwise the held certificate goes
			// to sbx200hu.a, and the field is nulled in finally even if that call fails. A new
			// sbx200v filled from value by g is then stored, so the manager keeps its own object
			// rather than the caller's.
			if (!ReferenceEquals(value, caCertificate))
			{
				if (caCertificate != null)
				{
					try
					{
						object obj = caCertificate;
						sbx200hu.a(ref obj);
						caCertificate = (sbx200v)obj;
					}
					finally
					{
						caCertificate = null;
					}
				}
				if (value != null)
				{
					caCertificate = new sbx200v();
					caCertificate.g(value);
				}
			}
		}

		public CRL GetCRL()
		{
			return crl;
		}

		public void SetCRL(CRL value)
		{
			// This follows the same pattern as SetCACertificate. The stored CRL is a new CRL whose
			// list is assigned from value's list and whose source is copied by CRL.g.
			if (!ReferenceEquals(value, crl))
			{
				if (crl != null)
				{
					try
					{
						object obj = crl;
						sbx200hu.a(ref obj);
						crl = (CRL)obj;
					}
					finally
					{
						crl = null;
					}
				}
				if (value != null)
				{
					crl = new CRL();
					crl.g(value);
				}
			}
		}

		public int GetEntryCount()
		{
			if (crl != null)
			{
				return crl.RevocationList.Count;
			}
			return 0;
		}

		public CRLEntryInfo GetSelectedEntry()
		{
			return selectedEntry;
		}

		public sbx200aa GetSettings()
		{
			return settings;
		}

		public CRLManager(object owner, object context) : base(owner, context)
		{
			caCertificate = null;
			crl = null;
			// entryInfo is created once here and reused by every SelectEntry call, while
			// selectedEntry stays null until an entry is selected.
			entryInfo = new CRLEntryInfo();
			selectedEntry = null;
			settings = new sbx200aa();
			sbx200id.a().h();
		}

		public override void a9()
		{
			// Each owned object, including the reused entryInfo, is passed by reference to
			// sbx200hu.a, and whatever that leaves is stored back before the base a9 runs.
			object obj = caCertificate;
			sbx200hu.a(ref obj);
			caCertificate = (sbx200v)obj;
			obj = crl;
			sbx200hu.a(ref obj);
			crl = (CRL)obj;
			obj = entryInfo;
			sbx200hu.a(ref obj);
			entryInfo = (CRLEntryInfo)obj;
			obj = settings;
			sbx200hu.a(ref obj);
			settings = (sbx200aa)obj;
			base.a9();
		}

		[sbx200hr("Add")]
		public int Add(byte[] serialNumber, string revocationDate, int reason)
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			int index = crl.RevocationList.Add(serialNumber);
			crl.RevocationList[index].RevocationDate = sbx200hu.s(revocationDate);
			// Reason 0 adds no reason extension. Any other value sets the entry's Included mask to
			// exactly 1 and stores the value converted by sbx200h2.m, which SelectEntry later
			// reads back through sbx200h2.n.
			if (reason != 0)
			{
				crl.RevocationList[index].Extensions.Included = 1;
				crl.RevocationList[index].Extensions.ReasonCode.Reason = sbx200h2.m(reason);
			}
			a(0, "CRLManager.AfterAdd.CRLEntry", crl.RevocationList[index]);
			return index;
		}

		[sbx200hr("Remove")]
		public void Remove(int index)
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			// Both ends are checked, so valid indices run from 0 to Count - 1. With 3 entries,
			// index 3 or -1 goes to sbx200hu.a.
			if (index < 0 || index >= crl.RevocationList.Count)
			{
				sbx200hu.a(index, "");
			}
			crl.RevocationList.Remove(index);
		}

		[sbx200hr("Clear")]
		public void Clear()
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			crl.RevocationList.Clear();
		}

		[sbx200hr("Download")]
		public void Download(string url)
		{
			// The old CRL is passed to sbx200hu.a first. If building the new one from url fails,
			// crl is set to null and the exception is rethrown, so a failed download leaves no CRL
			// held.
			if (crl != null)
			{
				object obj = crl;
				sbx200hu.a(ref obj);
				crl = (CRL)obj;
			}
			try
			{
				crl = new CRL(url);
				a(0, "CRLManager.AfterDownload.CRL", crl.RevocationList);
			}
			catch (Exception)
			{
				crl = null;
				throw;
			}
		}

		[sbx200hr("GetCertEntryIndex")]
		public int GetCertEntryIndex(byte[] serialNumber)
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			// The scan is linear and compares content, and the first matching position wins. A
			// result of -1 means no match, which is also what an empty list gives.
			int result = -1;
			int count = crl.RevocationList.Count;
			for (int i = 0; i < count; i++)
			{
				if (SBUtils.__Global.CompareContent(serialNumber, crl.RevocationList.get_SerialNumbers(i)))
				{
					result = i;
					break;
				}
			}
			return result;
		}

		[sbx200hr("SelectEntry")]
		public void SelectEntry(int index)
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			// Only the upper bound is checked here, because a negative index is valid input that
			// clears the selection instead of raising an error.
			if (index >= crl.RevocationList.Count)
			{
				sbx200hu.a(index, "");
			}
			if (index < 0)
			{
				selectedEntry = null;
				return;
			}
			// These writes land on the shared entryInfo, so an entry returned by an earlier
			// GetSelectedEntry changes too. Status is fixed at 2 here, against 1 for a new
			// CRLEntryInfo, and both update dates are left blank.
			entryInfo.serialNumber = sbx200hw.a(crl.RevocationList.get_SerialNumbers(index));
			entryInfo.revocationDate = sbx200hu.b(crl.RevocationList.get_RevocationDates(index));
			entryInfo.thisUpdate = "";
			entryInfo.nextUpdate = "";
			entryInfo.status = 2;
			// This is the same bit 1 that Add sets when a reason is given; without it the reason
			// reads as 0, matching Add's handling of reason 0.
			if ((1 & crl.RevocationList[index].Extensions.Included) == 1)
			{
				entryInfo.reason = sbx200h2.n(crl.RevocationList[index].Extensions.ReasonCode.Reason);
			}
			else
			{
				entryInfo.reason = 0;
			}
			selectedEntry = entryInfo;
		}

		[sbx200hr("LoadFromFile")]
		public void LoadFromFile(string fileName)
		{
			if (crl != null)
			{
				try
				{
					object obj = crl;
					sbx200hu.a(ref obj);
					crl = (CRL)obj;
				}
				finally
				{
					crl = null;
				}
			}
			crl = new CRL(fileName);
			a(0, "CRLManager.AfterLoad.CRL", crl.RevocationList);
		}

		[sbx200hr("LoadFromStream")]
		public void LoadFromStream(Stream stream)
		{
			if (crl != null)
			{
				try
				{
					object obj = crl;
					sbx200hu.a(ref obj);
					crl = (CRL)obj;
				}
				finally
				{
					crl = null;
				}
			}
			crl = new CRL(stream);
			a(0, "CRLManager.AfterLoad.CRL", crl.RevocationList);
		}

		[sbx200hr("Load")]
		public void Load(byte[] bytes)
		{
			if (crl != null)
			{
				try
				{
					object obj = crl;
					sbx200hu.a(ref obj);
					crl = (CRL)obj;
				}
				finally
				{
					crl = null;
				}
			}
			// A null array is loaded with offset 0 and length 0 rather than failing on
			// bytes.Length.
			int length = bytes != null ? bytes.Length : 0;
			crl = new CRL(bytes, 0, length);
			a(0, "CRLManager.AfterLoad.CRL", crl.RevocationList);
		}

		[sbx200hr("SaveToFile")]
		public void SaveToFile(string fileName)
		{
			// The checks run in order: a CRL, then a CA certificate, then its private key. The two
			// BeforeSave calls come only after all three pass and before the file is opened.
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			if (caCertificate == null)
			{
				sbx200hu.b(1048578, "No CA certificate provided");
			}
			if (!caCertificate.bj().PrivateKeyExists)
			{
				sbx200hu.b(1048581, "The CA certificate does not have an associated private key");
			}
			a(0, "CRLManager.BeforeSave.CRL", crl.RevocationList);
			a(0, "CRLManager.BeforeSave.CACertificate", caCertificate.bj());
			Stream stream = sbx200hu.m(fileName);
			try
			{
				int result = crl.RevocationList.SaveToStream(stream, caCertificate.bj());
				if (result != 0)
				{
					sbx200hu.b(result, "CRL generation failed");
				}
			}
			finally
			{
				// The stream opened by sbx200hu.m is handed to sbx200hu.a in finally, whether or
				// not writing succeeded.
				object obj = stream;
				sbx200hu.a(ref obj);
				stream = (Stream)obj;
			}
		}

		[sbx200hr("SaveToStream")]
		public void SaveToStream(Stream stream)
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			if (caCertificate == null)
			{
				sbx200hu.b(1048578, "No CA certificate provided");
			}
			if (!caCertificate.bj().PrivateKeyExists)
			{
				sbx200hu.b(1048581, "The CA certificate does not have an associated private key");
			}
			a(0, "CRLManager.BeforeSave.CRL", crl.RevocationList);
			a(0, "CRLManager.BeforeSave.CACertificate", caCertificate.bj());
			// Unlike SaveToFile, this method does not pass the caller's stream to sbx200hu.a, so
			// the caller keeps the stream. Any exception goes to sbx200h1.a.
			try
			{
				int result = crl.RevocationList.SaveToStream(stream, caCertificate.bj());
				if (result != 0)
				{
					sbx200hu.b(result, "CRL generation failed");
				}
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
		}

		[sbx200hr("Save")]
		public byte[] Save()
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			if (caCertificate == null)
			{
				sbx200hu.b(1048578, "No CA certificate provided");
			}
			if (!caCertificate.bj().PrivateKeyExists)
			{
				sbx200hu.b(1048581, "The CA certificate does not have an associated private key");
			}
			a(0, "CRLManager.BeforeSave.CRL", crl.RevocationList);
			a(0, "CRLManager.BeforeSave.CACertificate", caCertificate.bj());
			// output stays null until a zero result, so if sbx200h1.a returns instead of throwing,
			// the caller gets null.
			byte[] output = null;
			try
			{
				byte[] buffer;
				int result = crl.RevocationList.SaveToBuffer(out buffer, caCertificate.bj());
				if (result != 0)
				{
					sbx200hu.b(result, "CRL generation failed");
				}
				output = buffer;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
			return output;
		}

		[sbx200hr("Validate")]
		public int Validate()
		{
			if (crl == null)
			{
				sbx200hu.b(1048578, "No CRL is provided");
			}
			if (caCertificate == null)
			{
				sbx200hu.b(1048578, "No CA certificate provided");
			}
			a(0, "CRLManager.BeforeValidate.CRL", crl.RevocationList);
			a(0, "CRLManager.BeforeValidate.CACertificate", caCertificate.bj());
			int result = crl.RevocationList.Validate(caCertificate.bj());
			// The list's result is mapped onto this component's own codes: 0 stays 0, 8707 becomes
			// 3, 8708 becomes 2, and any other value becomes 4.
			switch (result)
			{
				case 0:
					return 0;
				case 8707:
					return 3;
				case 8708:
					return 2;
				default:
					return 4;
			}
		}
	}
}
