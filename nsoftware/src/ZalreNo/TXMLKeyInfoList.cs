/*
 * Turns the X509 data entries of an XML key info element into a flat list of items, each holding
 * one identifier: an issuer and serial number pair, a subject name, or a subject key identifier.
 * FromKeyInfo throws away the list's earlier contents and skips every entry that is not X509 data.
 */
using System;
using System.Collections;
using SBXMLSec;

namespace ZalreNo
{
#region XMLKeyInfoList


/// <summary>
///  
/// Implements a list of keyinfos collected from the X509 data of a key info element.
///  
/// </summary>
[SBListInfo("XMLKeyInfoList", "XMLKeyInfoItem")]
public class TXMLKeyInfoList : TSBList, IList
{
	public TXMLKeyInfoList()
	{
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	public void FromKeyInfo(TElXMLKeyInfo KeyInfo)
	{
		// Clearing first means the list shows only the given key info, and an empty key info
		// leaves the list empty.
		Clear();

		for (int i= 0; i <= KeyInfo.Count - 1; i++)
		{
			TElXMLKeyInfoItem item= KeyInfo[i];
			if (item is TElXMLKeyInfoX509Data)
			{
				TElXMLKeyInfoX509Data keyInfoCert= item as TElXMLKeyInfoX509Data;
				for (int j= 0; j <= keyInfoCert.IssuerSerialCount - 1; j++)
				{
					TXMLKeyInfoItem element= new TXMLKeyInfoItem();
					// If filling an item throws, that item is freed before the error goes on,
					// while items added earlier stay in the list.
					try
					{
						element.set_Issuer(keyInfoCert[j].SaveToDNString());
						
						element.set_SerialNumber(keyInfoCert.get_SerialNumbers(j));
					}
					catch (Exception )
					{
						object tempVar = element;
						SysUtils.ClearAndFree(ref tempVar);
						throw ;
					}
					this.Add(element);
				}
				for (int j= 0; j <= keyInfoCert.SubjectRDNCount - 1; j++)
				{
					TXMLKeyInfoItem element= new TXMLKeyInfoItem();
					try
					{
						element.set_SubjectRDN(keyInfoCert.get_SubjectRDNs(j).SaveToDNString());

					}
					catch (Exception )
					{
						object tempVar = element;
						SysUtils.ClearAndFree(ref tempVar);
						throw ;
					}
					this.Add(element);
				}
				for (int j= 0; j <= keyInfoCert.SKICount - 1; j++)
				{
					TXMLKeyInfoItem element= new TXMLKeyInfoItem();
					try
					{
						element.set_SubjectKeyID(keyInfoCert.get_SKIs(j));

					}
					catch (Exception )
					{
						object tempVar = element;
						SysUtils.ClearAndFree(ref tempVar);
						throw ;
					}
					this.Add(element);
				}
			}
		}
	}
}


#endregion
}
