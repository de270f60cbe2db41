/*
 * Builds the result items of a server-side KMIP response. Each public method takes the outcome of
 * one operation and, when a global dumper is enabled, logs every argument. It then appends a batch
 * item to the shared FResponseMessage and fills in that item's fields. Every method keeps the same
 * order: AddBatchItem with a fixed numeric code and ResultStatus, UniqueID, the operation fields,
 * MessageExtension when given, AsynchronousCorrelationValue, then validation with IsSet. A failed
 * validation removes the new item and throws EElKMIPError. DeriveKey, Certify, ReCertify and
 * Locate also update the shared FIDPlaceholder field, but only after validation passes.
 */
namespace SBKMIPServer  {
		using System;
		using SBBaseClasses;
		using SBKMIPAttributes;
		using SBUtils;
		using SBSocket;
		using SBKMIPMessage;
		using SBKMIPConstants;
		using SBKMIPCommon;
		using SBKMIPOperations;
		
    public abstract partial class TElKMIPBaseServer : TSBComponentBase  {

			/// <summary>
			/// Appends one derive-key response item to FResponseMessage. UniqueIdentifier is stored
			/// on the item. It is also copied into FIDPlaceholder, but only when ResultStatus is 0
			/// and validation passes; any other status leaves FIDPlaceholder as it was.
			/// TemplateAttribute is optional. If IsSet reports the item incomplete, the item is
			/// removed and EElKMIPError is thrown.
			/// </summary>
			public void  DeriveKey(int ResultStatus, string UniqueIdentifier, TElKMIPTemplateAttribute TemplateAttribute = null, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				int AIdx;

				// Logging is skipped entirely when no global dumper is installed or its level is
				// ddlNone. Every line below is written at ddlDebug. Nothing in this block affects
				// the response item built afterwards.
				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "Creating response message with information about derive a Symmetric Key or Secret Data object from keys or Secret Data objects");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "UniqueIdentifier: " + UniqueIdentifier);

					// The header and entries are logged only for a non-null, non-empty template,
					// so an empty template produces no heading at all.
					if (TemplateAttribute != null && TemplateAttribute.Count > 0)  {
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "Template Attributes:");
						// AIdx holds the last valid index, so the inclusive loop visits all Count
						// entries; for Count = 3 it logs indexes 0, 1 and 2. idx is only a loop
						// counter here and is overwritten by AddBatchItem below.
						AIdx = TemplateAttribute.Count - 1;
						for (idx = 0; idx <= AIdx; idx++)  {
							SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", TemplateAttribute[idx]);
						}

					}

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "UniqueID:");
					// A null array is logged with length 0 instead of being dereferenced, so the
					// header line still appears with no bytes after it.
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeriveKey", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// AddBatchItem takes a fixed numeric code plus the result status and returns the
				// new item's index. The item is then cast with "as" to TElKMIPDeriveKeyResponse,
				// so the code and the cast type must stay in step. If they did not match, the cast
				// would give null and the next field assignment would throw
				// NullReferenceException.
				idx = FResponseMessage.AddBatchItem(5, ResultStatus);
				// UniqueID is set on the base item for every status, even when null; whether a
				// null value is acceptable is left to IsSet.
				FResponseMessage[idx].UniqueID = UniqueID;
				(FResponseMessage[idx] as TElKMIPDeriveKeyResponse).UniqueIdentifier = UniqueIdentifier;
				// With a null template, the response's own TemplateAttribute is left as created.
				// Otherwise Assign is called on that existing object rather than replacing the
				// reference.
				if (TemplateAttribute != null)  {
					(FResponseMessage[idx] as TElKMIPDeriveKeyResponse).TemplateAttribute.Assign(TemplateAttribute);
				}

				// A null extension is not assigned, so the item keeps whatever extension it
				// started with. The correlation value below, by contrast, is assigned even when
				// null.
				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				// IsSet runs only after every field is filled, so it judges the finished item. On
				// failure the item is removed before throwing, so FResponseMessage keeps no
				// partial entry. FIDPlaceholder is not touched, because the throw comes first.
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

				// Reached only when validation succeeded; for a nonzero status FIDPlaceholder
				// keeps its earlier value.
				if (ResultStatus == 0)  {
					FIDPlaceholder = UniqueIdentifier;
				}

			}

			/// <summary>
			/// Follows the same sequence as DeriveKey, but the item is cast to
			/// TElKMIPCertifyResponse. The identifier is stored on the item and, for status 0,
			/// copied into FIDPlaceholder after IsSet passes.
			/// </summary>
			public void  Certify(int ResultStatus, string UniqueIdentifier, TElKMIPTemplateAttribute TemplateAttribute = null, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				int AIdx;

				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "Creating response message with information about generate a Certificate object for a public key");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "UniqueIdentifier: " + UniqueIdentifier);

					if (TemplateAttribute != null && TemplateAttribute.Count > 0)  {
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "Template Attributes:");
						AIdx = TemplateAttribute.Count - 1;
						for (idx = 0; idx <= AIdx; idx++)  {
							SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", TemplateAttribute[idx]);
						}

					}

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "UniqueID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Certify", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// This numeric code differs from DeriveKey's and must stay paired with the
				// TElKMIPCertifyResponse cast on the next lines.
				idx = FResponseMessage.AddBatchItem(6, ResultStatus);
				FResponseMessage[idx].UniqueID = UniqueID;
				(FResponseMessage[idx] as TElKMIPCertifyResponse).UniqueIdentifier = UniqueIdentifier;
				if (TemplateAttribute != null)  {
					(FResponseMessage[idx] as TElKMIPCertifyResponse).TemplateAttribute.Assign(TemplateAttribute);
				}

				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				// Removing the item before throwing keeps the response message free of an
				// incomplete certify entry.
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

				if (ResultStatus == 0)  {
					FIDPlaceholder = UniqueIdentifier;
				}

			}

			/// <summary>
			/// Follows the same flow as Certify, using TElKMIPReCertifyResponse; only the numeric
			/// code and the cast differ. FIDPlaceholder is updated in the same way.
			/// </summary>
			public void  ReCertify(int ResultStatus, string UniqueIdentifier, TElKMIPTemplateAttribute TemplateAttribute = null, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				int AIdx;

				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "Creating response message with information about renew an existing certificate for the same key pair");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "UniqueIdentifier: " + UniqueIdentifier);

					if (TemplateAttribute != null && TemplateAttribute.Count > 0)  {
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "Template Attributes:");
						AIdx = TemplateAttribute.Count - 1;
						for (idx = 0; idx <= AIdx; idx++)  {
							SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", TemplateAttribute[idx]);
						}

					}

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "UniqueID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ReCertify", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// This code must stay paired with the TElKMIPReCertifyResponse cast on the next
				// lines.
				idx = FResponseMessage.AddBatchItem(7, ResultStatus);
				FResponseMessage[idx].UniqueID = UniqueID;
				(FResponseMessage[idx] as TElKMIPReCertifyResponse).UniqueIdentifier = UniqueIdentifier;
				if (TemplateAttribute != null)  {
					(FResponseMessage[idx] as TElKMIPReCertifyResponse).TemplateAttribute.Assign(TemplateAttribute);
				}

				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

				// As in the two methods above, a nonzero status leaves FIDPlaceholder holding its
				// earlier value.
				if (ResultStatus == 0)  {
					FIDPlaceholder = UniqueIdentifier;
				}

			}

			/// <summary>
			/// Appends a locate response that carries a count and a list of identifiers.
			/// LocatedItems defaults to 0 and is stored as given, with no check against the number
			/// of identifiers supplied. Unlike the other methods, Locate overwrites FIDPlaceholder
			/// on every call whose validation passes, whatever the status.
			/// </summary>
			public void Locate(int ResultStatus, int LocatedItems = 0, string[] UniqueIdentifiers = null, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "Creating response message with information about found objects");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "LocatedItems: " + SBStrUtils.__Global.IntToStr(LocatedItems));

					// The joined list is built only for a non-null array with at least one entry;
					// a null array and an empty array both log "UniqueIdentifiers: empty".
					if (((UniqueIdentifiers != null) ? UniqueIdentifiers.Length : 0) > 0)  {
						String str = "UniqueIdentifiers: ";

						if (UniqueIdentifiers != null)  {
							// Every entry except the last gets a trailing ", ", and the last is
							// appended on its own. So {"a","b","c"} logs "UniqueIdentifiers: a, b,
							// c" with no trailing separator, and a single entry skips this loop.
							for (var i = 0; i < (UniqueIdentifiers.Length - 1); i++)  {
								str = str + UniqueIdentifiers[i] + ", ";
							}
						}

						// Index Length - 1 cannot go below zero here, because the enclosing check
						// already ensured Length > 0.
						str = str + UniqueIdentifiers[((UniqueIdentifiers != null) ? UniqueIdentifiers.Length : 0) - 1];

						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", str);
					}

					 else  {
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "UniqueIdentifiers: empty");
					}

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "UniqueID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Locate", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// This code must stay paired with the TElKMIPLocateResponse cast on the next
				// lines.
				idx = FResponseMessage.AddBatchItem(8, ResultStatus);
				FResponseMessage[idx].UniqueID = UniqueID;
				(FResponseMessage[idx] as TElKMIPLocateResponse).LocatedItems = LocatedItems;
				// Identifiers are added one at a time in array order, and a null array adds none.
				// This loop does not filter duplicates.
				if (UniqueIdentifiers != null)  {
					for (var i = 0; i < UniqueIdentifiers.Length; i++)  {
						(FResponseMessage[idx] as TElKMIPLocateResponse).AddUniqueIdentifier(UniqueIdentifiers[i]);
					}

				}

				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				// A failure removes the locate item before throwing, so FIDPlaceholder below is
				// left unchanged in that case.
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

				// FIDPlaceholder takes the sole identifier only when status is 0 and exactly one
				// identifier was given. Status 0 with {"k1"} gives "k1". Status 0 with
				// {"k1","k2"}, a null array, or any nonzero status all set it to the empty string,
				// replacing any value left by an earlier call.
				FIDPlaceholder = ((ResultStatus == 0) && (((UniqueIdentifiers != null) ? UniqueIdentifiers.Length : 0) == 1)) ? UniqueIdentifiers[0] : "";
			}

			/// <summary>
			/// Appends a check response carrying the usage mask, the usage-limits count and the
			/// lease time. When ResultStatus is 1, the item's ResultReason is set to 12 before the
			/// other fields. Check neither reads nor writes FIDPlaceholder.
			/// </summary>
			public void  Check(int ResultStatus, string UniqueIdentifier, int CryptographicUsageMask, long UsageLimitsCount, int LeaseTime, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "Creating response message with information about check for the use of a Managed Object");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "UniqueIdentifier: " + UniqueIdentifier);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "CryptographicUsageMask: " + SBStrUtils.__Global.IntToStr(CryptographicUsageMask));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "UsageLimitsCount: " + SBStrUtils.__Global.IntToStr(UsageLimitsCount));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "LeaseTime: " + SBStrUtils.__Global.IntToStr(LeaseTime));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "UniqueID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Check", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// This code must stay paired with the TElKMIPCheckResponse cast used for the
				// fields below.
				idx = FResponseMessage.AddBatchItem(9, ResultStatus);
				FResponseMessage[idx].UniqueID = UniqueID;
				// Only status 1 triggers this; any other status leaves ResultReason as
				// AddBatchItem created it.
				if (ResultStatus == 1)  {
					FResponseMessage[idx].ResultReason = 12;
				}

				(FResponseMessage[idx] as TElKMIPCheckResponse).UniqueIdentifier = UniqueIdentifier;
				(FResponseMessage[idx] as TElKMIPCheckResponse).CryptographicUsageMask = CryptographicUsageMask;
				(FResponseMessage[idx] as TElKMIPCheckResponse).UsageLimitsCount = UsageLimitsCount;
				(FResponseMessage[idx] as TElKMIPCheckResponse).LeaseTime = LeaseTime;
				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				// Validation runs after ResultReason and all four check fields are set; on failure
				// the item is removed before EElKMIPError is thrown.
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

			}

			/// <summary>
			/// Shorter overload for callers without usage details. It forwards 0 for the mask, the
			/// usage-limits count and the lease time, so those fields are set to 0 rather than left
			/// out.
			/// </summary>
			public void  Check(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				// Logging, item creation and validation all happen in the full overload, so this
				// call throws the same EElKMIPError on an incomplete item.
				this.Check(ResultStatus, UniqueIdentifier, 0, 0, 0, UniqueID, MessageExtension, AsynchronousCorrelationValue);
			}

			/// <summary>
			/// Appends a get response holding the object type, the identifier and ReturnedObject.
			/// Unlike the methods that create or locate objects, GetObject never touches
			/// FIDPlaceholder, whatever the status. ReturnedObject is not checked for null here;
			/// whether a null object is acceptable is left to IsSet.
			/// </summary>
			public void  GetObject(int ResultStatus, int ObjectType, string UniqueIdentifier, TElKMIPObject ReturnedObject, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)  {
				int idx;

				if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)  {
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "Creating response message with information about the returned object");

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "ObjectType: " + SBStrUtils.__Global.IntToStr(ObjectType));

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "UniqueIdentifier: " + UniqueIdentifier);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "Returned Object:");
					// The object is passed to DumperKMIPObject as it is, including null; this line
					// runs only when logging is enabled.
					SBKMIPCommon.__Global.DumperKMIPObject(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", ReturnedObject);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "UniqueID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", "Asynchronous Correlation Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetObject", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
				}

				// This code must stay paired with the TElKMIPGetResponse cast on the next lines.
				idx = FResponseMessage.AddBatchItem(10, ResultStatus);
				FResponseMessage[idx].UniqueID = UniqueID;
				(FResponseMessage[idx] as TElKMIPGetResponse).ObjectType = ObjectType;
				(FResponseMessage[idx] as TElKMIPGetResponse).UniqueIdentifier = UniqueIdentifier;
				(FResponseMessage[idx] as TElKMIPGetResponse).ReturnedObject = ReturnedObject;
				if (MessageExtension != null)  {
					FResponseMessage[idx].MessageExtension = MessageExtension;
				}

				FResponseMessage[idx].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
				// As in the other methods, a failure removes the get item and then throws, so no
				// partial item stays in FResponseMessage.
				if (!FResponseMessage[idx].IsSet())  {
					FResponseMessage.RemoveBatchItem(idx);
					throw new EElKMIPError("Required parameters are not specified");
				}

			}
		}

}
