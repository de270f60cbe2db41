/* KMIPBuiltInServer.cs */
/*
 * The unit implements the ZalreNo component for Built-in KMIP server
 */

using System;
using SBKMIPServer;
using SBX509;
using SBUniversalCertStorage;
using SBX509Ex;
using SBKMIPAttributes;
using SBSymmetricCrypto;
using SBPublicKeyCrypto;
using SBUtils;
using SBCryptoProv;
using SBPKCS10;
using SBRandom;
using SBStrUtils;
using SBDumper;
using SBKMIPCommon;
using SBKMIPOperations;

namespace SBKMIPBuiltInServer
{
	public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
	{
		/// <summary>
		/// Manages the storage for the built-in KMIP server and handles Create requests by
		/// generating a symmetric key in that storage. DoStartProcess opens the storage file, or
		/// creates it if missing, before requests are processed. DoFinishProcess commits only when
		/// processing succeeded and closes the storage in both cases. DoCreateObject validates the
		/// request template and picks a storage ID. It then creates the key, builds the attribute
		/// set from the request and the stored key, and saves it. It answers through CreateObject
		/// or FailureResponse. The Do* generation methods forward to optional event handlers, and
		/// Dumper logging runs only when a dumper exists and its level is not quiet.
		/// </summary>
		protected internal override void DoStartProcess()
		{
			TElKMIPBuiltInServer _this = this;
			// The flag only records whether the file existed, so the debug message can say which
			// path was taken.
			bool newstorage = false;
			if (_this.CurrentFSAdapter().FileExists(FFileName))
				FStorage.Open(FFileName);
			else
			{
				FStorage.CreateNew(true, FFileName);
				newstorage = true;
			}
			if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 
				TSBDumperLevel.dlQuiet)))
			{
				if (newstorage)
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoStartProcess", "Create new storage");
				else
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoStartProcess", "Open existing storage");
			}
			if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 
				TSBDumperLevel.dlQuiet)))
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
					"DoStartProcess", "Calling of AutoStateChange");
			// Called only after FStorage has been opened or created.
			_this.AutoStateChange();
		}

		protected internal override void DoFinishProcess(bool Success)
		{
			if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 
				TSBDumperLevel.dlQuiet)))
			{
				if (Success)
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoFinishProcess", "Close storage with save changes");
				else
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoFinishProcess", "Close storage without save changes");
			}
			// Close runs whether or not Success is set; without Success the pending changes are
			// closed without Commit.
			if (Success)
				FStorage.Commit();
			FStorage.Close();
		}

		protected internal void DoBeforeGenerateKey(long ConnectionId, ref int KeyAlgorithm, ref int KeyLength, 
			ref int DefaultECCurve)
		{
			// The handler gets algorithm, length and curve by ref, so values it assigns are what
			// the caller sees afterwards.
			if (FOnBeforeGenerateKey != null)
				FOnBeforeGenerateKey(this, ConnectionId, ref KeyAlgorithm, ref KeyLength, ref DefaultECCurve);
		}

		protected internal void DoBeforeGenerateCertificate(long ConnectionId, TElX509CertificateEx Cert, 
			TElCertificateRequest CertificateRequest)
		{
			if (FOnBeforeGenerateCertificate != null)
				FOnBeforeGenerateCertificate(this, ConnectionId, Cert, CertificateRequest);
		}

		protected internal void DoAfterGenerateKey(long ConnectionId, string UniqueIdentifier, TElPublicKeyMaterial Key)
		{
			if (FOnAfterGenerateKey != null)
				FOnAfterGenerateKey(this, ConnectionId, UniqueIdentifier, Key);
		}

		protected internal void DoAfterGenerateCertificate(long ConnectionId, string UniqueIdentifier, 
			TElX509Certificate Cert)
		{
			if (FOnAfterGenerateCertificate != null)
				FOnAfterGenerateCertificate(this, ConnectionId, UniqueIdentifier, Cert);
		}

		/// <summary>
		/// Success is reported through the ref parameter; every failure path sends a
		/// FailureResponse and returns with Success still false.
		/// </summary>
		protected internal override void DoCreateObject(TElKMIPCreateRequest RequestOperation, ref bool Success)
		{
			TElKMIPBuiltInServer _this = this;
			string uniqueidentifier;
			TElKMIPAttribute attribute;
			TElKMIPTemplateAttribute attributes;
			int skeylen, alg;
			int skeyalg;
			DateTime now;
			TElKMIPCryptographicParametersAttribute params_;
			byte[] id;
			byte[] skeyid = {};
			bool randomid;
			int i;
			int ScopeEnd0;
			int idx = 0;
			object freed;
			if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 
				TSBDumperLevel.dlQuiet)))
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
					"DoCreateObject", "Execution of the request to generate a new Managed Cryptographic Object");
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
					"DoCreateObject", "Object Type: " + SBStrUtils.__Global.IntToStr(RequestOperation.ObjectType));
				if (RequestOperation.TemplateAttribute.Count > 0)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoCreateObject", "Template Attributes:");
					i = RequestOperation.TemplateAttribute.Count - 1;
					ScopeEnd0 = i;
					for (i = 0; i <= ScopeEnd0; i++)
					{
						SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug,
							"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
							"DoCreateObject", RequestOperation.TemplateAttribute[i]);
					}
				}
				else
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
						"KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", 
						"DoCreateObject", "Template Attributes: empty");
			}
			Success = false;
			// idx stays -1 until CreateKey returns the index of the new key in FStorage.
			idx = -1;
			// Duplicate Name values are rejected with result code 7 before any storage work is
			// done.
			if (!_this.CheckObjectNames(RequestOperation.TemplateAttribute))
			{
				_this.FailureResponse(RequestOperation.Operation, 7, 
					"Object with the same Name attribute value already exists", RequestOperation.UniqueID, null);
				return;
			}
			// The finally block frees this container on every exit path, including the early
			// returns inside the try.
			attributes = new TElKMIPTemplateAttribute();
			try
			{
				{
					// Usage mask and algorithm are both required and fail with code 1 when absent;
					// a missing Cryptographic Length becomes 0.
					attribute = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
					if (attribute != null)
						attributes.Add(attribute);
					else
					{
						_this.FailureResponse(RequestOperation.Operation, 1, "Cryptographic usage mask is not set",
							RequestOperation.UniqueID, null);
						return;
					}
					attribute = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Algorithm", 0);
					if (attribute != null)
						alg = ((TElKMIPCryptographicAlgorithmAttribute)attribute).Value;
					else
					{
						_this.FailureResponse(RequestOperation.Operation, 1, "Cryptographic algorithm is not set",
							RequestOperation.UniqueID, null);
						return;
					}
					attribute = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Length", 0);
					if (attribute != null)
						skeylen = ((TElKMIPCryptographicLengthAttribute)attribute).Value;
					else
						skeylen = 0;
					uniqueidentifier = _this.GenerateUniqueIdentifier("");
					now = SBUtils.__Global.DateTimeNow();
					randomid = false;
					id = SBUtils.__Global.EmptyArray();
					// The first common attribute named by either SB_OBJPROP_ID or SB_KEYPROP_ID
					// supplies the requested storage ID; later matches are ignored.
					i = RequestOperation.TemplateAttribute.Count - 1;
					ScopeEnd0 = i;
					for (i = 0; i <= ScopeEnd0; i++)
					{
						if ((RequestOperation.TemplateAttribute[i] is TElKMIPCommonAttribute) && 
							(SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Name, 
								SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)) || 
							SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Name, 
								SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_KEYPROP_ID))))
						{
							id = SBUtils.__Global.BytesOfString(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Value);
							break;
						}
					}
					// With no ID or an empty one, random 10-character strings are drawn until
					// neither FindKey nor Find reports a match (both return -1). randomid records
					// that the ID was made here.
					if ((id != null ? ((Array)id).Length : 0) == 0)
					{
						randomid = true;
						while (true)
						{
							id = SBUtils.__Global.BytesOfString(SBRandom.__Global.SBRndString(10));
							if (!((_this.FStorage.FindKey(id) != -1) || (_this.FStorage.Find(id) != -1)))
								break;
						}
					}
					ScopeEnd0 = RequestOperation.ObjectType;
					switch (ScopeEnd0)
					{
						case 2 :
							{
								// skeylen is passed by ref, so the mapping may change the length
								// used. The result 32767 marks an algorithm with no symmetric
								// mapping, which is rejected with code 7.
								skeyalg = SBKMIPCommon.__Global.SymmetricKeyAlgorithmFromKMIP(alg, ref skeylen);
								if (skeyalg != 32767)
								{
									try
									{
										idx = _this.FStorage.CreateKey(skeyalg, skeylen, id);
										// The KeyID is read back from the stored key because it
										// can differ from the requested id, as the comparison
										// further down handles.
										skeyid = SBUtils.__Global.CloneArray(_this.FStorage[idx].KeyID);
									}
									catch (Exception E)
									{
										// Any exception from key creation becomes a code 10
										// failure carrying the exception message.
										_this.FailureResponse(RequestOperation.Operation, 10,
											E.Message, RequestOperation.UniqueID, null);
										return;
									}
								}
								else
								{
									_this.FailureResponse(RequestOperation.Operation, 7, 
										"Illegal algorithm for symmetric key", RequestOperation.UniqueID, null);
									return;
								}
								break;
							}
						// Types 1, 3 and 4 and any unlisted type are rejected as illegal (code 7).
						// Types 5, 7, 8 and 9 get code 5, not supported. Only type 2 reaches the
						// code below.
						case 1 :
						case 3 :
						case 4 :
							{
								_this.FailureResponse(RequestOperation.Operation, 7, 
									"Illegal object type", RequestOperation.UniqueID, null);
								return;
							}
						case 5 :
						case 7 :
						case 8 :
						case 9 :
							{
								_this.FailureResponse(RequestOperation.Operation, 5, 
									"Operation not supported", RequestOperation.UniqueID, null);
								return;
							}
						default:
							{
								_this.FailureResponse(RequestOperation.Operation, 7, 
									"Illegal object type", RequestOperation.UniqueID, null);
								return;
							}
					}
					// After the request attributes are copied, the algorithm and length are taken
					// from the stored key, not the request, so they reflect any adjustment made by
					// the mapping or CreateKey.
					_this.CopyAttributes(RequestOperation.TemplateAttribute, attributes);
					attributes.AddUniqueIdentifier(uniqueidentifier);
					attributes.AddObjectType(RequestOperation.ObjectType);
					attributes.AddCryptographicAlgorithm(SBKMIPCommon.__Global.KMIPSymmetricKeyAlgorithm(((TElSymmetricKeyMaterial)_this.FStorage[idx]).Algorithm));
					attributes.AddCryptographicLength(((TElSymmetricKeyMaterial)_this.FStorage[idx]).Bits);
					// Initial, last change and original creation dates share the single now taken
					// before key creation.
					attributes.AddInitialDate(now);
					attributes.AddLastChangeDate(now);
					attributes.AddOriginalCreationDate(now);
					attributes.AddFresh(true);
					// State 2 is set when the activation date is not after now (equal or past),
					// and state 1 otherwise or when no date was given. For example, an activation
					// date one hour ahead makes DateTimeAfter true, giving state 1.
					attribute = RequestOperation.TemplateAttribute.GetItemByName("Activation Date", 0);
					if (attribute != null)
					{
						attributes.Add(attribute);
						if (!SBUtils.__Global.DateTimeAfter(((TElKMIPActivationDateAttribute)attribute).Value, now))
							attributes.AddState(2);
						else
							attributes.AddState(1);
					}
					else
						attributes.AddState(1);
					// A generated ID is added as a new SB_OBJPROP_ID attribute. For a
					// client-supplied ID that differs from the stored KeyID, the first matching ID
					// attribute in the output set is overwritten, so the saved attributes name the
					// key's actual ID.
					if (randomid)
						attributes.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID),
							SBUtils.__Global.StringOfBytes(skeyid));
					else if (!SBUtils.__Global.CompareMem(id, skeyid))
					{
						i = attributes.Count - 1;
						ScopeEnd0 = i;
						for (i = 0; i <= ScopeEnd0; i++)
						{
							if ((attributes[i] is TElKMIPCommonAttribute) && 
								(SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attributes[i]).Name, 
									SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)) || 
								SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attributes[i]).Name, 
									SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_KEYPROP_ID))))
							{
								((TElKMIPCommonAttribute)attributes[i]).Value = SBUtils.__Global.StringOfBytes(skeyid);
								break;
							}
						}
					}
					// An existing Cryptographic Parameters attribute keeps its other fields and
					// only has its algorithm replaced. Otherwise a new one is built, set and
					// added, and the local reference is then released through FreeAndNil.
					attribute = attributes.GetItemByName("Cryptographic Parameters", 0);
					if (attribute != null)
						((TElKMIPCryptographicParametersAttribute)attribute).CryptographicAlgorithm = 
							SBKMIPCommon.__Global.KMIPSymmetricKeyAlgorithm(((TElSymmetricKeyMaterial)_this.FStorage[idx]).Algorithm);
					else
					{
						params_ = new TElKMIPCryptographicParametersAttribute();
						try
						{
							params_.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPSymmetricKeyAlgorithm(((TElSymmetricKeyMaterial)_this.FStorage[idx]).Algorithm);
							attributes.Add(params_);
						}
						finally
						{
							freed = params_;
							SBUtils.__Global.FreeAndNil(ref freed);
							params_ = (TElKMIPCryptographicParametersAttribute)freed;
						}
					}
					// Attributes are persisted against the key at idx. Only if that succeeds does
					// CreateObject send the response with the object type and the new unique
					// identifier; otherwise code 256 is returned.
					if (_this.SaveAtributes(1, idx, attributes))
					{
						_this.CreateObject(0, RequestOperation.ObjectType, uniqueidentifier,
							attributes, RequestOperation.UniqueID, null, null);
						Success = true;
					}
					else
						_this.FailureResponse(RequestOperation.Operation, 256,
							"Error saving data", RequestOperation.UniqueID, null);
				}
			}
			finally
			{
				freed = attributes;
				SBUtils.__Global.FreeAndNil(ref freed);
				attributes = (TElKMIPTemplateAttribute)freed;
			}
		}
	}
}
