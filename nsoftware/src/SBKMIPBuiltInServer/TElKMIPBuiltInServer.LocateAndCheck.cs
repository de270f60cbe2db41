/*
 * Serves the KMIP Locate and Check operations for the built-in server. DoLocate turns the request
 * attributes into search parameters, folding repeated integer or date-time attributes into min/max
 * ranges. It then has GetObjectList search the stores chosen by Object Type, maps the found
 * indexes to unique identifiers, applies offset and maximum, and answers through Locate. DoCheck
 * resolves an identifier, rejects missing or archived objects, then compares the requested usage
 * mask, usage count and lease time with the stored attributes and answers through Check. Each
 * early failure calls FailureResponse and returns with Success still false.
 */
using System;

namespace SBKMIPBuiltInServer
{
	public partial class TElKMIPBuiltInServer : SBKMIPServer.TElKMIPBaseServer
	{
		/// <summary>
		/// Builds the search from the request, collects matching object indexes per store, and
		/// sends the trimmed identifier list with the full match count.
		/// </summary>
		protected internal override void DoLocate(SBKMIPOperations.TElKMIPLocateRequest RequestOperation, ref bool Success)
		{
			int i = 0;
			int[] PublicObjects = null;
			int[] PrivateObjects = null;
			int[] SymmetricObjects = null;
			SBKMIPAttributes.TElKMIPObjectTypeAttribute OTAttribute = null;
			int ObjectType = 0;
			short StoreType = 0;
			bool OnlyRootObjects = false;
			string[] IDList = null;
			int j = 0;
			bool Found = false;
			SBLists.ArrayList Params = null;
			TElKMIPSearchParam AttrParam = null;

			// Logging runs only when a dumper exists and its level is not ddlNone; it has no
			// effect on the search.
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Execution of the request to search for one or more Managed Objects, depending on the attributes specified in the request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Maximum Items: " + SBStrUtils.__Global.IntToStr(RequestOperation.MaximumItems));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Offset Items: " + SBStrUtils.__Global.IntToStr(RequestOperation.OffsetItems));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Storage Status Mask: " + SBStrUtils.__Global.IntToStr(RequestOperation.StorageStatusMask));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Object Group Member: " + SBStrUtils.__Global.IntToStr(RequestOperation.ObjectGroupMember));
				if (RequestOperation.Attributes.Count > 0)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Attributes:");
					int LastAttr = RequestOperation.Attributes.Count - 1;
					i = 0;
					if (i <= LastAttr)
						do
						{
							SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", RequestOperation.Attributes[i]);
							i++;
						} while (!(i == LastAttr + 1));
				}
				else
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoLocate", "Attributes: empty");
			}
			// Cleared first so every early return, including the code 7 rejection, reports
			// failure.
			Success = false;
			// A missing Object Type leaves ObjectType at 0, which falls to the default branch and
			// searches all three stores.
			OTAttribute = RequestOperation.Attributes.GetItemByName("Object Type", 0) as SBKMIPAttributes.TElKMIPObjectTypeAttribute;
			if (OTAttribute != null)
				ObjectType = OTAttribute.Value;
			else
				ObjectType = 0;
			// Bits 1 and 2 together give StoreType 0, bit 2 alone gives 2, and anything else (bit
			// 1 alone or no bits) gives 1. For example, mask 3 gives 0, mask 2 gives 2 and mask 0
			// gives 1.
			if (((RequestOperation.StorageStatusMask & 1) > 0) && ((RequestOperation.StorageStatusMask & 2) > 0))
				StoreType = 0;
			else if ((RequestOperation.StorageStatusMask & 2) > 0)
				StoreType = 2;
			else
				StoreType = 1;

			// Only the exact value 1 sets the flag; any other value passes false to GetObjectList.
			OnlyRootObjects = (RequestOperation.ObjectGroupMember == 1);

			// Params holds one TElKMIPSearchParam per distinct attribute name and is freed in the
			// finally block, even when the code 7 rejection returns early.
			Params = new SBLists.ArrayList();
			try
			{
				int LastRequestAttr = RequestOperation.Attributes.Count - 1;
				i = 0;
				if (i <= LastRequestAttr)
					do
					{
						// Each request attribute is matched by name against the parameters built
						// so far. Only the first occurrence of a name creates a parameter, so
						// names in Params stay unique.
						Found = false;
						int LastParam = Params.Count - 1;
						j = 0;
						if (j <= LastParam)
							do
							{
								AttrParam = Params[j] as TElKMIPSearchParam;
								if (SBStrUtils.__Global.StringEquals(RequestOperation.Attributes[i].Name, AttrParam.Name))
								{
									Found = true;
									// A repeated name is accepted only for integer (1) and
									// date-time (2) parameters. String (0), boolean (3) and byte
									// (4) parameters fail with code 7, so a search can never ask
									// for two values of the same string attribute.
									if ((AttrParam.DataType == 0) || (AttrParam.DataType == 3) || (AttrParam.DataType == 4) || ((AttrParam.Count == 2) && (AttrParam.DataType != 1) && (AttrParam.DataType != 2)))
									{
										FailureResponse(RequestOperation.Operation, 7, "Incorrect attributes for search", RequestOperation.UniqueID, null);
										return;
									}
									// A repeated value below the current minimum becomes the new
									// minimum, and any other value becomes the maximum. For values
									// 10 then 5, the first gives min=max=10 and the second gives
									// min 5, max 10. For 10 then 20 the result is min 10, max 20.
									// Date-time values follow the same rule through DateTimeAfter.
									if (AttrParam.DataType == 1)
									{
										if (AttrParam.MinIntValue > (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPIntegerAttribute).Value)
											AttrParam.MinIntValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPIntegerAttribute).Value;
										else
											AttrParam.MaxIntValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPIntegerAttribute).Value;
									}
									else
										if (SBUtils.__Global.DateTimeAfter(AttrParam.MinDateTimeValue, (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPDateTimeAttribute).Value))
										AttrParam.MinDateTimeValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPDateTimeAttribute).Value;
									else
										AttrParam.MaxDateTimeValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPDateTimeAttribute).Value;
									// Count records how many times the name has appeared and feeds
									// the Count == 2 clause above.
									AttrParam.Count = AttrParam.Count + 1;
								}
								// The loop has no break after a match, but names are unique, so at
								// most one parameter matches.
								j++;
							} while (!(j == LastParam + 1));
						if (!Found)
						{
							// A first occurrence fixes the parameter's DataType from the attribute
							// class: string 0, integer 1 and date-time 2 (both with min equal to
							// max), boolean 3, and anything else 4, stored as bytes from
							// AttributeValueAsByteArray.
							j = Params.Add(new TElKMIPSearchParam());
							AttrParam = Params[j] as TElKMIPSearchParam;
							AttrParam.Name = RequestOperation.Attributes[i].Name;
							AttrParam.Count = 1;
							AttrParam.Multiple = RequestOperation.Attributes[i].Multiple;
							if (RequestOperation.Attributes[i] is SBKMIPAttributes.TElKMIPStringAttribute)
							{
								AttrParam.DataType = 0;
								AttrParam.StringValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPStringAttribute).Value;
							} 
							else if (RequestOperation.Attributes[i] is SBKMIPAttributes.TElKMIPIntegerAttribute)
							{
								AttrParam.DataType = 1;
								AttrParam.MinIntValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPIntegerAttribute).Value;
								AttrParam.MaxIntValue = AttrParam.MinIntValue;
							} 
							else if (RequestOperation.Attributes[i] is SBKMIPAttributes.TElKMIPDateTimeAttribute)
							{
								AttrParam.DataType = 2;
								AttrParam.MinDateTimeValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPDateTimeAttribute).Value;
								AttrParam.MaxDateTimeValue = AttrParam.MinDateTimeValue;
							} 
							else if (RequestOperation.Attributes[i] is SBKMIPAttributes.TElKMIPBooleanAttribute)
							{
								AttrParam.DataType = 3;
								AttrParam.BoolValue = (RequestOperation.Attributes[i] as SBKMIPAttributes.TElKMIPBooleanAttribute).Value;
							} 
							else
							{
								AttrParam.DataType = 4;
								AttrParam.ByteValue = AttributeValueAsByteArray(RequestOperation.Attributes[i]);
							}
						}
						i++;
					} while (!(i == LastRequestAttr + 1));
				// Object Type 1 searches store 0 into SymmetricObjects, types 2 to 4 search store
				// 1 into PublicObjects, and every other value, including 0, searches stores 1, 0
				// and 2. Stores that are not searched get zero-length arrays so the counting below
				// stays uniform.
				switch (ObjectType)
				{
					case 1: 
					{
						GetObjectList(0, StoreType, OnlyRootObjects, Params, ref SymmetricObjects);
						SBUtils.__Global.SetLength(ref PublicObjects, 0);
						SBUtils.__Global.SetLength(ref PrivateObjects, 0);
						break;
					}
					case 2:
					case 3:
					case 4:
					{
						GetObjectList(1, StoreType, OnlyRootObjects, Params, ref PublicObjects);
						SBUtils.__Global.SetLength(ref SymmetricObjects, 0);
						SBUtils.__Global.SetLength(ref PrivateObjects, 0);
						break;
					}
					default: 
					{
						GetObjectList(1, StoreType, OnlyRootObjects, Params, ref PublicObjects);
						GetObjectList(0, StoreType, OnlyRootObjects, Params, ref SymmetricObjects);
						GetObjectList(2, StoreType, OnlyRootObjects, Params, ref PrivateObjects);
						break;
					}
				}
			}
			finally
			{
				// FreeAndNil takes an object by ref, so the list goes through a temporary and is
				// cast back, leaving Params null afterwards.
				object ParamsRef = Params;
				SBUtils.__Global.FreeAndNil(ref ParamsRef);
				Params = ParamsRef as SBLists.ArrayList;
			}

			// IDList is sized to hold all three result arrays. It is filled in public, symmetric,
			// private order, and each identifier is the store's "Unique Identifier" attribute
			// bytes read with the matching store code.
			int ArrayLength = ((PublicObjects != null) ? PublicObjects.Length : 0) + ((SymmetricObjects != null) ? SymmetricObjects.Length : 0);
			SBUtils.__Global.SetLength(ref IDList, ArrayLength + ((PrivateObjects != null) ? PrivateObjects.Length : 0));
			j = 0;
			if (PublicObjects != null)
				for (i = 0; i <= PublicObjects.Length - 1; i++)
				{
					IDList[j] = SBUtils.__Global.StringOfBytes(GetAttributeValue(1, PublicObjects[i], "Unique Identifier", 0));
					j++;
				}
			if (SymmetricObjects != null)
				for (i = 0; i <= SymmetricObjects.Length - 1; i++)
				{
					IDList[j] = SBUtils.__Global.StringOfBytes(GetAttributeValue(0, SymmetricObjects[i], "Unique Identifier", 0));
					j++;
				}
			if (PrivateObjects != null)
				for (i = 0; i <= PrivateObjects.Length - 1; i++)
				{
					IDList[j] = SBUtils.__Global.StringOfBytes(GetAttributeValue(2, PrivateObjects[i], "Unique Identifier", 0));
					j++;
				}
			// The offset shifts the tail of the list to the front, then shortens it. With 5 IDs
			// and offset 2, LastID is 4, indexes 2 to 4 move to 0 to 2, and the length becomes 3.
			// An offset equal to or beyond the count empties the list.
			if (RequestOperation.OffsetItems > 0)
			{
				int LastID = (IDList != null ? IDList.Length : 0) - 1;
				i = RequestOperation.OffsetItems;
				if (i <= LastID)
					do
					{
						IDList[i - RequestOperation.OffsetItems] = IDList[i];
						i++;
					} while (!(i == LastID + 1));
				if (RequestOperation.OffsetItems < LastID + 1)
					SBUtils.__Global.SetLength(ref IDList, LastID + 1 - RequestOperation.OffsetItems);
				else
					SBUtils.__Global.SetLength(ref IDList, 0);
			}
			// A maximum of 0 means no limit; otherwise the list is cut to the first MaximumItems
			// entries left after the offset.
			if ((RequestOperation.MaximumItems > 0) && (RequestOperation.MaximumItems < (IDList != null ? IDList.Length : 0)))
				SBUtils.__Global.SetLength(ref IDList, RequestOperation.MaximumItems);
			// The second argument is the total match count before offset and maximum, while IDList
			// carries only the trimmed page.
			Locate(0, ((PublicObjects != null) ? PublicObjects.Length : 0) + ((SymmetricObjects != null) ? SymmetricObjects.Length : 0) + ((PrivateObjects != null) ? PrivateObjects.Length : 0), IDList, RequestOperation.UniqueID, null, null);
			Success = true;
		}


		/// <summary>
		/// Checks whether a stored object allows the requested usage. It reports any shortfall
		/// through Check status 1, or sends status 0 when all requested values are within limits.
		/// </summary>
		protected internal override void DoCheck(SBKMIPOperations.TElKMIPCheckRequest RequestOperation, ref bool Success)
		{
			string ID = "";
			short StoreType = 0;
			int Index = 0;
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCheck", "Execution of the request to check for the use of a Managed Object according to values specified in the request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCheck", "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCheck", "Usage Limits Count: " + SBStrUtils.__Global.IntToStr(RequestOperation.UsageLimitsCount));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCheck", "Cryptographic Usage Mask: " + SBStrUtils.__Global.IntToStr(RequestOperation.CryptographicUsageMask));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCheck", "Lease Time: " + SBStrUtils.__Global.IntToStr(RequestOperation.LeaseTime));
			}
			Success = false;
			ID = RequestOperation.UniqueIdentifier;
			// An empty identifier is replaced by the stored placeholder only when
			// FCanUseIDPlaceholder is set; otherwise it fails just below.
			if ((ID == "") && FCanUseIDPlaceholder)
				ID = FIDPlaceholder;

			if (ID == "")
			{
				FailureResponse(RequestOperation.Operation, 1, "UniqueIdentifier is empty", RequestOperation.UniqueID, null);
				return;
			}
			// FindObject returns the object's index and sets StoreType to its store; -1 means no
			// store holds the identifier.
			Index = FindObject(ID, ref StoreType);
			if (Index == -1)
			{
				FailureResponse(RequestOperation.Operation, 1, "Object not found", RequestOperation.UniqueID, null);
				return;
			}
			// Archived objects fail with code 13 before any attribute is read.
			if (ObjectIsArchived(StoreType, Index))
			{
				FailureResponse(RequestOperation.Operation, 13, "Object is archived", RequestOperation.UniqueID, null);
				return;
			}
			int AllowedMask = 0;
			int AllowedLease = 0;
			long AllowedCount = 0;
			int Value = 0;
			SBKMIPAttributes.TElKMIPAttribute TmpObj;
			AllowedLease = 0;
			AllowedMask = 0;
			// Each of the 20 bits from 1 to 524288 is tested. If the request sets a bit the stored
			// mask lacks, the whole requested mask is reported. For example, a request of 12 (4|8)
			// against a stored 4 misses bit 8, so AllowedMask becomes 12. Bits above 524288 are
			// not compared.
			if (RequestOperation.CryptographicUsageMask > 0)
			{
				try
				{
					Value = GetIntegerValue(GetAttributeValue(StoreType, Index, "Cryptographic Usage Mask", 0));
					if ((((1 & RequestOperation.CryptographicUsageMask) > 0) && ((1 & Value) == 0)) ||
						(((2 & RequestOperation.CryptographicUsageMask) > 0) && ((2 & Value) == 0)) ||
						(((4 & RequestOperation.CryptographicUsageMask) > 0) && ((4 & Value) == 0)) ||
						(((8 & RequestOperation.CryptographicUsageMask) > 0) && ((8 & Value) == 0)) ||
						(((16 & RequestOperation.CryptographicUsageMask) > 0) && ((16 & Value) == 0)) ||
						(((32 & RequestOperation.CryptographicUsageMask) > 0) && ((32 & Value) == 0)) ||
						(((64 & RequestOperation.CryptographicUsageMask) > 0) && ((64 & Value) == 0)) ||
						(((128 & RequestOperation.CryptographicUsageMask) > 0) && ((128 & Value) == 0)) ||
						(((256 & RequestOperation.CryptographicUsageMask) > 0) && ((256 & Value) == 0)) ||
						(((512 & RequestOperation.CryptographicUsageMask) > 0) && ((512 & Value) == 0)) ||
						(((1024 & RequestOperation.CryptographicUsageMask) > 0) && ((1024 & Value) == 0)) ||
						(((2048 & RequestOperation.CryptographicUsageMask) > 0) && ((2048 & Value) == 0)) ||
						(((4096 & RequestOperation.CryptographicUsageMask) > 0) && ((4096 & Value) == 0)) ||
						(((8192 & RequestOperation.CryptographicUsageMask) > 0) && ((8192 & Value) == 0)) ||
						(((16384 & RequestOperation.CryptographicUsageMask) > 0) && ((16384 & Value) == 0)) ||
						(((32768 & RequestOperation.CryptographicUsageMask) > 0) && ((32768 & Value) == 0)) ||
						(((65536 & RequestOperation.CryptographicUsageMask) > 0) && ((65536 & Value) == 0)) ||
						(((131072 & RequestOperation.CryptographicUsageMask) > 0) && ((131072 & Value) == 0)) ||
						(((262144 & RequestOperation.CryptographicUsageMask) > 0) && ((262144 & Value) == 0)) ||
						(((524288 & RequestOperation.CryptographicUsageMask) > 0) && ((524288 & Value) == 0)))
						AllowedMask = RequestOperation.CryptographicUsageMask;
				}
				catch (Exception) 
				{
					// Any exception while reading the stored mask counts as a shortfall and
					// reports the full requested mask.
					AllowedMask = RequestOperation.CryptographicUsageMask;
				}
			}
			if (RequestOperation.UsageLimitsCount > 0)
			{
				// A shortfall is reported only when the stored value parses as a usage-limits
				// attribute with ULTotal above 0 and ULCount below the requested count. Otherwise
				// AllowedCount stays 0.
				TmpObj = AttributeFromByteArray("Usage Limits", GetAttributeValue(StoreType, Index, "Usage Limits", 0), 0);
				if ((TmpObj != null) && (TmpObj is SBKMIPAttributes.TElKMIPUsageLimitsAttribute) && ((TmpObj as SBKMIPAttributes.TElKMIPUsageLimitsAttribute).ULTotal > 0) && ((TmpObj as SBKMIPAttributes.TElKMIPUsageLimitsAttribute).ULCount < RequestOperation.UsageLimitsCount))
					AllowedCount = RequestOperation.UsageLimitsCount;
			}
			// A stored lease above 0 but shorter than the requested one is reported. Exceptions
			// are swallowed, so an unreadable lease never causes a shortfall.
			if (RequestOperation.LeaseTime > 0)
				try
				{
					Value = GetIntegerValue(GetAttributeValue(StoreType, Index, "Lease Time", 0));
					if ((Value > 0) && (Value < RequestOperation.LeaseTime))
						AllowedLease = RequestOperation.LeaseTime;
				}
				catch (Exception) 
				{
				}
			// Any nonzero shortfall sends Check status 1 with the values and leaves Success false.
			// Only the all-zero case sends status 0 and sets Success to true.
			if ((AllowedMask != 0) || (AllowedLease != 0) || (AllowedCount != 0))
				Check(1, ID, AllowedMask, AllowedCount, AllowedLease, RequestOperation.UniqueID, null, null);
			else
			{
				Check(0, ID, RequestOperation.UniqueID, null, null);
				Success = true;
			}
		}



	}
}
