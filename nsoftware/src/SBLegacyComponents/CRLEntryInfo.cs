/*
 * Holds one revocation entry's status, dates, reason code and serial, issuer name and issuer key
 * bytes as plain fields with getter and setter pairs, and writes them to or reads them from XML.
 * Integers go to text through sbx200hu.a and back through sbx200hu.i, and byte arrays through
 * Base64. SaveToXML and LoadFromXML use the same eight element names, so an entry written by one
 * can be read back by the other. CRLManager.SelectEntry writes the fields directly rather than
 * through the setters.
 */
using SBXMLCore;

namespace SBLegacyComponents
{
	[sbx200ho("CRLEntryInfo", 283, "")]
	public class CRLEntryInfo : sbx200ge
	{
		/// <summary>
		/// The fields are protected internal so that code in the same assembly, such as
		/// CRLManager.SelectEntry, can fill them without the setters.
		/// </summary>
		protected internal int status;
		protected internal string nextUpdate;
		protected internal string thisUpdate;
		protected internal string revocationDate;
		protected internal int reason;
		protected internal byte[] serialNumber;
		protected internal byte[] issuerName;
		protected internal byte[] issuerKey;

		/// <summary>
		/// On a type mismatch sbx200hu.c is called before copying. The byte arrays are assigned by
		/// reference, so both objects then share the same array instances, and writing into one
		/// array shows through the other.
		/// </summary>
		public override void g(sbx200ge other)
		{
			if (!(other is CRLEntryInfo))
			{
				sbx200hu.c();
			}
			status = (other as CRLEntryInfo).status;
			nextUpdate = (other as CRLEntryInfo).nextUpdate;
			thisUpdate = (other as CRLEntryInfo).thisUpdate;
			revocationDate = (other as CRLEntryInfo).revocationDate;
			reason = (other as CRLEntryInfo).reason;
			serialNumber = (other as CRLEntryInfo).serialNumber;
			issuerName = (other as CRLEntryInfo).issuerName;
			issuerKey = (other as CRLEntryInfo).issuerKey;
		}

		public override sbx200ge f()
		{
			return new CRLEntryInfo();
		}

		public int GetStatus()
		{
			return status;
		}

		public string GetThisUpdate()
		{
			return thisUpdate;
		}

		public string GetNextUpdate()
		{
			return nextUpdate;
		}

		public string GetRevocationDate()
		{
			return revocationDate;
		}

		public int GetReason()
		{
			return reason;
		}

		public byte[] GetSerialNumber()
		{
			return serialNumber;
		}

		public byte[] GetIssuerName()
		{
			return issuerName;
		}

		public byte[] GetIssuerKey()
		{
			return issuerKey;
		}

		public void SetStatus(int value)
		{
			status = value;
		}

		public void SetThisUpdate(string value)
		{
			thisUpdate = value;
		}

		public void SetNextUpdate(string value)
		{
			nextUpdate = value;
		}

		public void SetRevocationDate(string value)
		{
			revocationDate = value;
		}

		public void SetReason(int value)
		{
			reason = value;
		}

		public void SetSerialNumber(byte[] value)
		{
			serialNumber = value;
		}

		public void SetIssuerName(byte[] value)
		{
			issuerName = value;
		}

		public void SetIssuerKey(byte[] value)
		{
			issuerKey = value;
		}

		public CRLEntryInfo()
		{
			// A fresh entry starts with status 1 and reason 0, and its date strings are blank
			// rather than null, so their XML text is empty. Its byte arrays come from sbx200hu.g.
			status = 1;
			nextUpdate = "";
			thisUpdate = "";
			revocationDate = "";
			reason = 0;
			serialNumber = sbx200hu.g();
			issuerName = sbx200hu.g();
			issuerKey = sbx200hu.g();
		}

		public override void a9()
		{
			base.a9();
		}

		public void SaveToXML(TElXMLDOMDocument document, TElXMLDOMElement parent)
		{
			// Each value becomes its own child element, appended straight to parent in a fixed
			// order with no element wrapping the entry. LoadFromXML later finds these elements by
			// name.
			TElXMLDOMElement element = document.CreateElement("CertStatus");
			element.TextContent = sbx200hu.a(status);
			parent.AppendChild(element);
			element = document.CreateElement("NextUpdate");
			element.TextContent = nextUpdate;
			parent.AppendChild(element);
			element = document.CreateElement("ThisUpdate");
			element.TextContent = thisUpdate;
			parent.AppendChild(element);
			element = document.CreateElement("RevocationDate");
			element.TextContent = revocationDate;
			parent.AppendChild(element);
			element = document.CreateElement("RevocationReason");
			element.TextContent = sbx200hu.a(reason);
			parent.AppendChild(element);
			element = document.CreateElement("SerialNumber");
			// Byte arrays are stored as Base64 text, and LoadFromXML turns that text back into
			// bytes with Base64DecodeArray.
			element.TextContent = SBEncoding.__Global.Base64EncodeArray(serialNumber, false);
			parent.AppendChild(element);
			element = document.CreateElement("IssuerName");
			element.TextContent = SBEncoding.__Global.Base64EncodeArray(issuerName, false);
			parent.AppendChild(element);
			element = document.CreateElement("IssuerKey");
			element.TextContent = SBEncoding.__Global.Base64EncodeArray(issuerKey, false);
			parent.AppendChild(element);
		}

		public void LoadFromXML(TElXMLDOMElement parent)
		{
			// All eight elements are required. A missing one of any name is passed to sbx200hu.b
			// with the same code and message, so the message does not say which element was
			// absent.
			TElXMLDOMNode node = parent.FindNode("CertStatus");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			// Status and reason are turned from element text back into integers by sbx200hu.i.
			status = sbx200hu.i((node as TElXMLDOMElement).TextContent);
			node = parent.FindNode("NextUpdate");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			nextUpdate = (node as TElXMLDOMElement).TextContent;
			node = parent.FindNode("ThisUpdate");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			thisUpdate = (node as TElXMLDOMElement).TextContent;
			node = parent.FindNode("RevocationDate");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			revocationDate = (node as TElXMLDOMElement).TextContent;
			node = parent.FindNode("RevocationReason");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			reason = sbx200hu.i((node as TElXMLDOMElement).TextContent);
			node = parent.FindNode("SerialNumber");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			// The serial number, issuer name and issuer key replace the current arrays with newly
			// decoded ones instead of filling the existing arrays.
			serialNumber = SBEncoding.__Global.Base64DecodeArray((node as TElXMLDOMElement).TextContent);
			node = parent.FindNode("IssuerName");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			issuerName = SBEncoding.__Global.Base64DecodeArray((node as TElXMLDOMElement).TextContent);
			node = parent.FindNode("IssuerKey");
			if (node == null)
			{
				sbx200hu.b(28311575, "Wrong OCSP list structure");
			}
			issuerKey = SBEncoding.__Global.Base64DecodeArray((node as TElXMLDOMElement).TextContent);
		}

		public byte[] SerialNumber
		{
			get
			{
				return GetSerialNumber();
			}
		}
	}
}
