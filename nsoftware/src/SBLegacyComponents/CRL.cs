/*
 * Wraps one TElCertificateRevocationListEx and returns its parts as strings or byte arrays,
 * converting issuer, dates and algorithm through sbx200h2 and sbx200hu calls. Each constructor
 * creates the list and then hands it, with its input, to sbx200je.a. g copies another CRL's list
 * and source into this one.
 */
using System.IO;
using SBCRL;
using SBCRLEx;

namespace SBLegacyComponents
{
	[sbx200ho("CRL", 263, "")]
	public class CRL : sbx200ge
	{
		protected string source;
		protected TElCertificateRevocationListEx list;

		public override void g(sbx200ge other)
		{
			if (!(other is CRL))
			{
				sbx200hu.c();
			}
			list.Assign((other as CRL).list);
			source = (other as CRL).source;
		}

		public override sbx200ge f()
		{
			return new CRL();
		}

		public string GetSource()
		{
			return source;
		}

		public byte[] GetBytes()
		{
			return list.SaveToBuffer();
		}

		public string GetIssuer()
		{
			return list.Issuer.SaveToDNString();
		}

		public string GetIssuerRDN()
		{
			return sbx200h2.a(list.Issuer);
		}

		public string GetThisUpdate()
		{
			return sbx200hu.b(list.ThisUpdate);
		}

		public string GetNextUpdate()
		{
			return sbx200hu.b(list.NextUpdate);
		}

		public int GetEntryCount()
		{
			return list.Count;
		}

		public byte[] GetTBS()
		{
			return list.TBS;
		}

		public string GetSignatureAlgorithm()
		{
			return sbx200h2.b(list.SignatureAlgorithm);
		}

		public byte[] GetAuthorityKeyID()
		{
			// Bit 1 of Extensions.Included is the presence flag for the authority key identifier;
			// when it is clear, the result comes from sbx200hu.g instead of the stored bytes.
			if ((1 & list.Extensions.Included) == 1)
			{
				return list.Extensions.AuthorityKeyIdentifier.KeyIdentifier;
			}
			return sbx200hu.g();
		}

		public void SetAuthorityKeyID(byte[] value)
		{
			// A null array counts as length 0, so null and empty both take the clearing branch.
			int length = value != null ? value.Length : 0;
			if (length > 0)
			{
				list.Extensions.Included = list.Extensions.Included | 1;
				list.Extensions.AuthorityKeyIdentifier.KeyIdentifier = value;
			}
			else
			{
				// 65534 has every low 16 bit set except bit 0, so the mask clears the presence
				// flag: Included 3 becomes 2. The old KeyIdentifier bytes stay but are no longer
				// returned.
				list.Extensions.Included = list.Extensions.Included & 65534;
			}
		}

		public CRL()
		{
			list = new TElCertificateRevocationListEx(null);
		}

		[sbx200hr("", true)]
		public CRL(string location)
		{
			list = new TElCertificateRevocationListEx(null);
			sbx200je.a(list, location);
			// Only this constructor records a location; the buffer constructor never sets source,
			// and the stream one reads it while it is still null.
			source = location;
		}

		[sbx200hr("", true)]
		public CRL(Stream stream)
		{
			list = new TElCertificateRevocationListEx(null);
			sbx200je.a(list, stream);
			source = Source;
		}

		[sbx200hr("", true)]
		public CRL(byte[] buffer, int offset, int count)
		{
			list = new TElCertificateRevocationListEx(null);
			sbx200je.a(list, buffer, offset, count);
		}

		public override void a9()
		{
			object obj = list;
			sbx200hu.a(ref obj);
			list = (TElCertificateRevocationListEx)obj;
			base.a9();
		}

		public string Source
		{
			get
			{
				return GetSource();
			}
		}

		public TElCertificateRevocationListEx RevocationList
		{
			get
			{
				return list;
			}
		}
	}
}
