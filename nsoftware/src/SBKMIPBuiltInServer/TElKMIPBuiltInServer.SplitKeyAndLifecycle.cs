/*
 * Handles split-key requests, the server's construction and teardown, per-connection setup, event
 * subscription, and matching of stored attribute bytes against a search parameter. The create and
 * join split-key handlers only dump the request when a dumper is active, then set Success to false
 * and call FailureResponse with code 5 and "Operation not supported". The constructor allocates
 * the adapter, storage, provider and three saving lists that Destroy later frees before calling
 * base.Destroy. InitServer calls the base initialization first, then records the connection and
 * file name and empties the saving lists.
 */
using System;
using SBKMIPServer;
using SBKMIPMessage;
using SBKMIPOperations;
using SBKMIPCommon;
using SBCryptoProvBuiltIn;

namespace SBKMIPBuiltInServer
{
	public partial class TElKMIPBuiltInServer : SBKMIPServer.TElKMIPBaseServer
	{
		/// <summary>
		/// Create-split-key handler: the request's fields are only logged, and no key or split
		/// object is produced. Whether or not dumping is enabled, the method ends by setting
		/// Success to false and calling FailureResponse.
		/// </summary>
		protected internal override void DoCreateSplitKey(TElKMIPCreateSplitKeyRequest RequestOperation, ref bool Success)
		{
			// The guard skips all string building when there is no dumper or its level is ddlNone,
			// so the logging costs nothing in that case.
			if ( (SBDumper.__Global.Dumper != null) && ( SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) )

			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Execution of the request to generate a new split key and register all the splits as individual new Managed Cryptographic Objects");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Object Type: " + SBStrUtils.__Global.IntToStr(RequestOperation.ObjectType));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Split Key Parts: " + SBStrUtils.__Global.IntToStr(RequestOperation.SplitKeyParts));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Split Key Threshold: " + SBStrUtils.__Global.IntToStr(RequestOperation.SplitKeyThreshold));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Split Key Method: " + SBStrUtils.__Global.IntToStr(RequestOperation.SplitKeyMethod));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Prime Field Size:");
				// A null PrimeFieldSize is passed with length 0, so the binary dump writes nothing
				// rather than reading the array's Length.
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", RequestOperation.PrimeFieldSize, 0, (RequestOperation.PrimeFieldSize != null) ? RequestOperation.PrimeFieldSize.Length : 0);
				if ( RequestOperation.TemplateAttribute.Count > 0)

				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Template Attributes:");
					// Each template attribute is dumped through DumperKMIPAttribute, one call per
					// index from 0 to Count-1.
					for (int i = 0; i <= RequestOperation.TemplateAttribute.Count - 1; i++)
					{
						SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", RequestOperation.TemplateAttribute[i]);
					}
				}
				 else 
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCreateSplitKey", "Template Attributes: empty");
				}
			}
			// Success is set to false before FailureResponse is called, so the caller sees a
			// failure on every call to this method.
			Success = false;
			FailureResponse(RequestOperation.Operation, 5, "Operation not supported", null, null);
		}

		/// <summary>
		/// Join-split-key handler: it follows the same shape as DoCreateSplitKey, logging the
		/// request, then setting Success to false and calling FailureResponse with code 5.
		/// </summary>
		protected internal override void DoJoinSplitKey(TElKMIPJoinSplitKeyRequest RequestOperation, ref bool Success)
		{
			if ( (SBDumper.__Global.Dumper != null) && ( SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) )

			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "Execution of the request to generate a new split key and register all the splits as individual new Managed Cryptographic Objects");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "Object Type: " + SBStrUtils.__Global.IntToStr(RequestOperation.ObjectType));
				// The Count > 0 check keeps the index Count-1 used below from being -1 when no
				// identifiers are present.
				if ( RequestOperation.UniqueIdentifiersCount > 0)

				{
					string s = "UniqueIdentifiers: ";
					// All identifiers but the last are appended with a trailing comma and space,
					// and the last is appended bare. For three identifiers a, b and c the loop
					// runs for i = 0 and 1 and the result is "UniqueIdentifiers: a, b, c". With
					// one identifier the loop does not run.
					for (int i = 0; i <= RequestOperation.UniqueIdentifiersCount - 2; i++)
					{
						s += (RequestOperation[i] + ", ");
					}
					s += RequestOperation[RequestOperation.UniqueIdentifiersCount - 1];
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", s);
				}
				 else 
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "UniqueIdentifiers: empty");
				}
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "Secret Data Type: " + SBStrUtils.__Global.IntToStr(RequestOperation.SecretDataType));
				if ( RequestOperation.TemplateAttribute.Count > 0)

				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "Template Attributes:");
					for (int i = 0; i <= RequestOperation.TemplateAttribute.Count - 1; i++)
					{
						SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", RequestOperation.TemplateAttribute[i]);
					}
				}
				 else 
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoJoinSplitKey", "Template Attributes: empty");
				}
			}
			Success = false;
			FailureResponse(RequestOperation.Operation, 5, "Operation not supported", null, null);
		}

		/// <summary>
		/// Each instance gets its own disk adapter as the default, with no custom adapter set. The
		/// certificate storage is bound to the same built-in crypto provider instance that is held
		/// in FCryptoProv.
		/// </summary>
		public TElKMIPBuiltInServer(SBBaseClasses.TSBComponentBase AOwner)
		{
			FDefaultFSAdapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
			FFileSystemAdapter = null;
			FStorage = new SBUniversalCertStorage.TElUniversalCertStorage();
			FCryptoProv = new SBCryptoProvBuiltIn.TElBuiltInCryptoProvider();
			// Storage and server share one provider object, so operations through FStorage use
			// FCryptoProv.
			FStorage.CryptoProvider = FCryptoProv;
			FSavingEncryptList = new TElKMIPSavingEncryptList();
			FSavingSignList = new TElKMIPSavingSignList();
			FSavingHashList = new TElKMIPSavingHashList();
			FCACertificate = null;
		}

		/// <summary>
		/// Every owned field is copied into an object local because FreeAndNil takes a ref object.
		/// Whatever FreeAndNil leaves in the local is then cast back into the field. The base class
		/// is torn down last, after this class's own members.
		/// </summary>
		public override void Destroy()
		{
			object LObj = FDefaultFSAdapter;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FDefaultFSAdapter = (SBCustomFSAdapter.TElCustomFileSystemAdapter)LObj;
			LObj = FFileSystemAdapter;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FFileSystemAdapter = (SBCustomFSAdapter.TElCustomFileSystemAdapter)LObj;
			LObj = FStorage;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FStorage = (SBUniversalCertStorage.TElUniversalCertStorage)LObj;
			LObj = FSavingEncryptList;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FSavingEncryptList = (TElKMIPSavingEncryptList)LObj;
			LObj = FSavingSignList;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FSavingSignList = (TElKMIPSavingSignList)LObj;
			LObj = FSavingHashList;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FSavingHashList = (TElKMIPSavingHashList)LObj;
			LObj = FCACertificate;
			SBUtils.__Global.FreeAndNil(ref LObj);
			FCACertificate = (SBX509Ex.TElX509CertificateEx)LObj;
			base.Destroy();
		}

		/// <summary>
		/// The base InitServer runs first with the protocol version and nonce, and only then is
		/// this class's connection state set.
		/// </summary>
		public void InitServer(long ConnectionId, string FileName,
			int MajorProtocolVersion,
			int MinorProtocolVersion,
			SBKMIPCommon.TElKMIPNonce Nonce = null)
		{
			base.InitServer(MajorProtocolVersion, MinorProtocolVersion, Nonce);
			if ( (SBDumper.__Global.Dumper != null) && ( SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) )

			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "InitServer", "FileName: " + FileName);
			}
			FConnectionId = ConnectionId;
			FFileName = FileName;
			// Clearing the three saving lists here means entries recorded before an earlier
			// InitServer call do not remain for the new connection.
			FSavingEncryptList.Clear();
			FSavingSignList.Clear();
			FSavingHashList.Clear();
		}

		/// <summary>
		/// Processing is passed to the base server unchanged; this override adds no behaviour.
		/// </summary>
		public override void Process(SBKMIPMessage.TElKMIPRequestMessage Request, ref SBKMIPMessage.TElKMIPResponseMessage Response)
		{
			base.Process(Request, ref Response);
		}

		/// <summary>
		/// This property is write-only, and assignment goes through SetCACertificate rather than
		/// setting FCACertificate directly.
		/// </summary>
		public SBX509Ex.TElX509CertificateEx CACertificate
		{
			set
			{
				SetCACertificate(value);
			}
		}

		/// <summary>
		/// Each public event forwards add and remove to its private backing delegate field, and the
		/// other events below follow the same pattern.
		/// </summary>
		public event TSBKMIPBuiltInAuthenticationValidateEvent OnAuthenticationValidate
		{
			add
			{
				FOnAuthenticationValidate += value;
			}
			remove
			{
				FOnAuthenticationValidate -= value;
			}
		}

		public event TSBKMIPBuiltInRequestEvent OnRequest
		{
			add
			{
				FOnRequest += value;
			}
			remove
			{
				FOnRequest -= value;
			}
		}

		public event TSBKMIPBuiltInDestroyActionEvent OnDestroyAction
		{
			add
			{
				FOnDestroyAction += value;
			}
			remove
			{
				FOnDestroyAction -= value;
			}
		}

		public event TSBKMIPBuiltInBeforeGenerateKeyEvent OnBeforeGenerateKey
		{
			add
			{
				FOnBeforeGenerateKey += value;
			}
			remove
			{
				FOnBeforeGenerateKey -= value;
			}
		}

		public event TSBKMIPBuiltInBeforeGenerateCertificateEvent OnBeforeGenerateCertificate
		{
			add
			{
				FOnBeforeGenerateCertificate += value;
			}
			remove
			{
				FOnBeforeGenerateCertificate -= value;
			}
		}

		public event TSBKMIPBuiltInAfterGenerateKeyEvent OnAfterGenerateKey
		{
			add
			{
				FOnAfterGenerateKey += value;
			}
			remove
			{
				FOnAfterGenerateKey -= value;
			}
		}

		public event TSBKMIPBuiltInAfterGenerateCertificateEvent OnAfterGenerateCertificate
		{
			add
			{
				FOnAfterGenerateCertificate += value;
			}
			remove
			{
				FOnAfterGenerateCertificate -= value;
			}
		}

		/// <summary>
		/// Compares raw stored attribute bytes with SearchParam according to its DataType. Types 0
		/// to 4 are string, integer, date, boolean and byte content. Any other DataType leaves
		/// result false.
		/// </summary>
		public bool MatchesSearchParam(TElKMIPSearchParam SearchParam, byte[] Value)
		{
			bool result = false;
			#region Init
			// These locals are only out targets for DecodeDateTime. The hour, minute, second and
			// millisecond slots are shared scratch whose values are never compared.
			int i4Val = 0;
			ushort MinYear = 0, MinMonth = 0, MinDay = 0, MaxYear = 0, MaxMonth = 0, MaxDay = 0;
			ushort MHour = 0, MMin = 0, MSec = 0, MMSec = 0;
			ushort Day = 0, Month = 0, Year = 0;
			#endregion
			switch (SearchParam.DataType)
			{
				case 0:
					// The stored bytes are turned into a string with StringOfBytes before
					// StringEquals compares them with StringValue.
					result = SBStrUtils.__Global.StringEquals(SearchParam.StringValue, SBUtils.__Global.StringOfBytes(Value));
					break;
				case 1:
					i4Val = GetIntegerValue(Value);
					// With Count 1 the match must be exact against MinIntValue. Any other Count,
					// including 0, uses the inclusive range from MinIntValue to MaxIntValue. For
					// example, with Min 5 and Max 10, a value of 7 matches and 11 does not.
					if (SearchParam.Count == 1)
					{
						result = (SearchParam.MinIntValue == i4Val);
					}
					else
					{
						result = (SearchParam.MinIntValue <= i4Val) && (SearchParam.MaxIntValue >= i4Val);
					}
					break;
				case 2:
					// Only year, month and day are compared in this branch, so the time of day in
					// the stored value or the parameter never affects the result.
					SBStrUtils.__Global.DecodeDateTime(GetDateTimeValue(Value), out Year, out Month, out Day, out MHour, out MMin, out MSec, out MMSec);
					if (SearchParam.Count == 1)
					{
						SBStrUtils.__Global.DecodeDateTime(SearchParam.MinDateTimeValue, out MinYear, out MinMonth, out MinDay, out MHour, out MMin, out MSec, out MMSec);
						// With Count 1, a stored value matches when it falls on the same calendar
						// day as MinDateTimeValue, whatever its time.
						result = (MinYear == Year) && (MinMonth == Month) && (MinDay == Day);
					}
					else
					{
						SBStrUtils.__Global.DecodeDateTime(SearchParam.MinDateTimeValue, out MinYear, out MinMonth, out MinDay, out MHour, out MMin, out MSec, out MMSec);
						SBStrUtils.__Global.DecodeDateTime(SearchParam.MaxDateTimeValue, out MaxYear, out MaxMonth, out MaxDay, out MHour, out MMin, out MSec, out MMSec);
						// The range check is an inclusive lexicographic comparison on (year,
						// month, day). Take Min as month 3 day 15 and Max as month 4 day 2 in one
						// year. Month 4 day 1 passes the lower bound because 3 < 4, and the upper
						// bound because 2 >= 1. Month 4 day 3 fails the upper bound because 2 >= 3
						// is false.
						result = ((((MinYear < Year) || ((MinYear == Year) && (MinMonth < Month)) || ((MinYear == Year) && (MinMonth == Month) && (MinDay <= Day))) &&
								((MaxYear > Year) || ((MaxYear == Year) && (MaxMonth > Month)) || ((MaxYear == Year) && (MaxMonth == Month) && (MaxDay >= Day)))));
					}

					break;
				case 3:
					// The stored bytes are decoded with GetBooleanValue and compared with
					// BoolValue for equality.
					result = (SearchParam.BoolValue == GetBooleanValue(Value));
					break;
				case 4:
					// Byte values match through CompareContent on ByteValue and the raw stored
					// bytes, with no decoding.
					result = SBUtils.__Global.CompareContent(SearchParam.ByteValue, Value);
					break;
			}
			return result;
		}
	}
}
