/*
 * Handles an encrypt request on the built-in server. It resolves the target object, rejects it if
 * it is archived or its usage mask lacks the encryption bit, then chooses a cipher from the
 * object's type. Block mode, tag length and padding come from the request or, where the request
 * leaves them unset, from the object's stored Cryptographic Parameters attribute. Symmetric keys
 * run in one shot or as a multi-part operation, whose cipher, IV and collected ciphertext stay in
 * FSavingEncryptList under a random correlation value between requests. Public-key objects run in
 * one shot only, and the result is sent back through Encrypt.
 */
using System;

using SBCustomCrypto;
using SBDumper;
using SBKMIPAttributes;
using SBKMIPOperations;
using SBKMIPServer;
using SBPublicKeyCrypto;
using SBRandom;
using SBSymmetricCrypto;
using SBUtils;

namespace SBKMIPBuiltInServer
{
	
	public partial class TElKMIPBuiltInServer : SBKMIPServer.TElKMIPBaseServer
	{
		
		/// <summary>
		/// Success stays false on every rejection path, each of which has already sent a
		/// FailureResponse; it becomes true only after the result has been passed to Encrypt.
		/// </summary>
		protected internal override void DoEncrypt(SBKMIPOperations.TElKMIPEncryptRequest RequestOperation, ref bool Success)
		{
			var _self = this;
			// Receives byte counts from the crypto calls, first the size they need and then the
			// size they wrote.
			int O = 0;
			string S = "";
			// Set by FindObject together with V; the pair (V1, V) addresses the object in every
			// attribute and archive lookup below.
			short V1 = 0;
			int V = 0;
			int UT = 0;
			int UM = 0;
			// -1 means a one-shot operation. Any other value is an index into FSavingEncryptList,
			// and it also decides whether U is freed at the end of this method.
			int SavedIndex = -1;
			int algorithm = 0;
			int BlockMode = 0;
			int TagLength = 0;
			int PaddingMethod = 0;
			bool fIVsupported = false;
			bool fRandomIVSupported = false;
			SBKMIPAttributes.TElKMIPAttribute CP = null;
			// Filled only when the server generates an IV itself, so the client learns it through
			// the response; otherwise it stays empty.
			byte[] IV = SBUtils.__Global.EmptyArray();
			// The IV actually applied to the key material, either supplied by the client, newly
			// generated, or restored from a saved operation.
			byte[] defIV = SBUtils.__Global.EmptyArray();
			byte[] output = null;
			// The correlation value sent back when a multi-part operation is still open.
			byte[] tmpIV = null;
			int keyLen = 0;
			int ivLen = 0;
			SBSymmetricCrypto.TElSymmetricCryptoFactory F = null;
			SBCustomCrypto.TElCustomCrypto U = null;
			// Stays null and serves as the output buffer for size queries, so those calls only
			// report the length they need.
			byte[] buff = null;
			
			// Request details are written only when a dumper exists and its level is not
			// ddlNoDump; the plaintext itself is written only at trace level.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "Execution of the request to perform an encryption operation on the provided data using a Managed Cryptographic Object as the key for the encryption operation");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
				SBKMIPAttributes.__Global.DumperKMIPCryptographicParameters(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", RequestOperation.CryptographicParameters);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "Data:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", (RequestOperation.Data), 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "IV/Counter/Nonce:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", (RequestOperation.IVCounterNonce), 0, (RequestOperation.IVCounterNonce) != null ? (RequestOperation.IVCounterNonce).Length:0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", (RequestOperation.CorrelationValue), 0, (RequestOperation.CorrelationValue) != null ? (RequestOperation.CorrelationValue).Length:0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "Init Indicator: " + SBUtils.__Global.SBBoolToStr(RequestOperation.InitIndicator));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoEncrypt", "Final Indicator: " + SBUtils.__Global.SBBoolToStr(RequestOperation.FinalIndicator));
			}
			// Cleared before any check, so every early return below reports failure.
			Success = false;
			
			S = RequestOperation.UniqueIdentifier;
			
			// The placeholder stands in only when the request carries no identifier and
			// placeholders are enabled.
			if (S == "" && FCanUseIDPlaceholder)
			{
				S = FIDPlaceholder;
			}
			if (S == "")
			{
				_self.FailureResponse(RequestOperation.Operation, 1, "UniqueIdentifier is empty", RequestOperation.UniqueID, null);
				return;
			}
			
			// FindObject returns -1 when nothing matches S.
			V = _self.FindObject(S, ref V1);
			
			if (V == -1)
			{
				_self.FailureResponse(RequestOperation.Operation, 1, "Object not found", RequestOperation.UniqueID, null);
				return;
			}
			
			if (_self.ObjectIsArchived(V1, V))
			{
				_self.FailureResponse(RequestOperation.Operation, 13, "Object is archived", RequestOperation.UniqueID, null);
				return;
			}
			
			try
			{
				// An unreadable type becomes 0, which neither switch accepts, so the request ends
				// in the "not able to be used" failure.
				UT = _self.GetIntegerValue(_self.GetAttributeValue(V1, V, "Object Type", 0));
			}
			catch (Exception)
			{
				UT = 0;
			}
			
			try
			{
				// An unreadable mask becomes 0 and fails the bit test below.
				UM = _self.GetIntegerValue(_self.GetAttributeValue(V1, V, "Cryptographic Usage Mask", 0));
			}
			catch (Exception)
			{
				UM = 0;
			}
			
			// Only bit 4 matters: a mask of 12 (4 | 8) passes, while 8 is rejected.
			if ((UM & 4) == 0)
			{
				_self.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be used for encryption", RequestOperation.UniqueID, null);
				return;
			}
			
			// A correlation value may not come with Init, and Final needs one. Init and Final
			// together without a correlation value are allowed and run as a single multi-part
			// pass.
			if (((RequestOperation.CorrelationValue) != null ? (RequestOperation.CorrelationValue).Length:0) > 0 && RequestOperation.InitIndicator || ((RequestOperation.CorrelationValue) != null ? (RequestOperation.CorrelationValue).Length:0) == 0 && RequestOperation.FinalIndicator)
			{
				_self.FailureResponse(RequestOperation.Operation, 4, "Incorrect parameters", RequestOperation.UniqueID, null);
				return;
			}
			
			IV = SBUtils.__Global.EmptyArray();
			defIV = SBUtils.__Global.EmptyArray();
			
			SavedIndex = -1;
			
			// Continuation of a multi-part operation: the saved cipher and IV are reused and
			// parameter selection is skipped.
			if (((RequestOperation.CorrelationValue) != null ? (RequestOperation.CorrelationValue).Length:0) > 0)
			{
				SavedIndex = FSavingEncryptList.Find(RequestOperation.CorrelationValue);
				
				if (SavedIndex == -1)
				{
					_self.FailureResponse(RequestOperation.Operation, 1, "No outstanding operation with the specified Correlation Value exists", RequestOperation.UniqueID, null);
					return;
				}
				
				tmpIV = RequestOperation.CorrelationValue;
				
				// Reapplied to the key material in the second phase, so the saved chaining state
				// keeps the IV it was started with.
				defIV = FSavingEncryptList.IVs[SavedIndex];
				
				U = FSavingEncryptList[SavedIndex];
			}
			else
			{
				// -1 marks each value as unset, so the attribute fallback below can fill it.
				BlockMode = -1;
				TagLength = -1;
				PaddingMethod = -1;
				fIVsupported = false;
				fRandomIVSupported = false;
				
				if (RequestOperation.CryptographicParameters != null)
				{
					BlockMode = RequestOperation.CryptographicParameters.BlockCipherMode;
					TagLength = RequestOperation.CryptographicParameters.TagLength;
					PaddingMethod = RequestOperation.CryptographicParameters.PaddingMethod;
					
					// The request's RandomIV value wins only if the request explicitly set it;
					// otherwise the attribute's value is used.
					fIVsupported = RequestOperation.CryptographicParameters.IsSetRandomIV;
					
					if (fIVsupported)
					{
						fRandomIVSupported = RequestOperation.CryptographicParameters.RandomIV;
					}
					
					// The attribute is freed in the finally block, so every needed field is copied
					// out before then.
					CP = _self.AttributeWithMinIndex(V1, V, "Cryptographic Parameters");
					
					if (CP != null)
					{
						try
						{
							// A request value of 0 or below counts as unset. For example,
							// BlockMode 0 in the request and 1 in the attribute ends up as CBC.
							if (BlockMode <= 0)
							{
								BlockMode = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).BlockCipherMode;
							}
							
							if (TagLength <= 0)
							{
								TagLength = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).TagLength;
							}
							
							if (PaddingMethod <= 0)
							{
								PaddingMethod = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).PaddingMethod;
							}
							
							if (!fIVsupported)
							{
								fRandomIVSupported = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).RandomIV;
							}
						}
						finally
						{
							// Frees the attribute copy once its fields have been read.
							object TempObj = CP;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							CP = (SBKMIPAttributes.TElKMIPAttribute)TempObj;
						}
					}
				}
				else
				{
					// Without request parameters, the object's own attribute is mandatory; if it
					// is missing, the request fails with code 7.
					CP = _self.AttributeWithMinIndex(V1, V, "Cryptographic Parameters");
					
					if (CP != null)
					{
						try
						{
							BlockMode = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).BlockCipherMode;
							TagLength = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).TagLength;
							PaddingMethod = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).PaddingMethod;
							fRandomIVSupported = (CP as SBKMIPAttributes.TElKMIPCryptographicParametersAttribute).RandomIV;
						}
						finally
						{
							object TempObj2 = CP;
							SBUtils.__Global.FreeAndNil(ref TempObj2);
							CP = (SBKMIPAttributes.TElKMIPAttribute)TempObj2;
						}
					}
					else
					{
						_self.FailureResponse(RequestOperation.Operation, 7, "Cryptographic parameters not set", RequestOperation.UniqueID, null);
						return;
					}
				}
				
				// The object type picks the cipher family here, and the same UT picks the key
				// handling in the second phase.
				switch (UT)
				{
					case 2:
					{
						F = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
						try
						{
							try
							{
								// Maps block-mode numbers to factory modes: 1 CBC, 2 ECB, 4 CFB8,
								// 6 CTR, 8 CCM, 9 GCM. Anything else, including -1, gets
								// cmDefault.
								switch (BlockMode)
								{
									case 1:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
										break;
									}
										
									case 2:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmECB);
										break;
									}
										
									case 4:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCFB8);
										break;
									}
										
									case 6:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCTR);
										break;
									}
										
									case 8:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM);
										break;
									}
										
									case 9:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM);
										break;
									}
										
									default:
									{
										U = F.CreateInstance(FStorage[V].Algorithm, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault);
										break;
									}
										
								}
								
								// In CCM and GCM the request's nonce is used only if it is
								// non-empty, and the tag size comes from TagLength. For CCM,
								// PayloadSize is this request's data length alone, and multi-part
								// CCM is refused later.
								if ((U as SBSymmetricCrypto.TElSymmetricCrypto).Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM || (U as SBSymmetricCrypto.TElSymmetricCrypto).Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM)
								{
									if (((RequestOperation.IVCounterNonce) != null ? (RequestOperation.IVCounterNonce).Length:0) > 0)
									{
										(U as SBSymmetricCrypto.TElSymmetricCrypto).Nonce = RequestOperation.IVCounterNonce;
									}
									
									(U as SBSymmetricCrypto.TElSymmetricCrypto).TagSize = TagLength;
									(U as SBSymmetricCrypto.TElSymmetricCrypto).AssociatedData = false;
									
									if ((U as SBSymmetricCrypto.TElSymmetricCrypto).Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
									{
										(U as SBSymmetricCrypto.TElSymmetricCrypto).PayloadSize = (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0;
									}
								}
								else
								{
									// For other modes, ivLen is the algorithm's default block
									// length, which sets the size of a generated IV.
									keyLen = 0;
									ivLen = 0;
									
									F.GetDefaultKeyAndBlockLengths(FStorage[V].Algorithm, ref keyLen, ref ivLen);
									
									if (((RequestOperation.IVCounterNonce) != null ? (RequestOperation.IVCounterNonce).Length:0) > 0)
									{
										// A client-supplied IV goes only into defIV, so it is not
										// echoed in the response.
										defIV = RequestOperation.IVCounterNonce;
									}
									else
									{
										// A server-made IV is ivLen random bytes, kept in IV so
										// the response can return it.
										SBUtils.__Global.SetLength(ref IV, ivLen);
										
										SBRandom.__Global.SBRndGenerate(IV, 0, ivLen);
										
										defIV = IV;
									}
								}
								
								// Only padding values 3 and 6 change the cipher; any other value
								// leaves the instance's own padding as it is.
								switch (PaddingMethod)
								{
									case 3:
									{
										(U as SBSymmetricCrypto.TElSymmetricCrypto).Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpPKCS5;
										break;
									}
										
									case 6:
									{
										(U as SBSymmetricCrypto.TElSymmetricCrypto).Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpANSIX923;
										break;
									}
										
								}
							}
							catch (Exception ee)
							{
								// A setup exception is reported with code 10; the finally block
								// still frees the factory.
								var E = ee;
								_self.FailureResponse(RequestOperation.Operation, 10, E.Message, RequestOperation.UniqueID, null);
								return;
							}
						}
						finally
						{
							// Only the factory is freed here; U lives on into the second phase.
							object TempObj3 = F;
							SBUtils.__Global.FreeAndNil(ref TempObj3);
							F = (SBSymmetricCrypto.TElSymmetricCryptoFactory)TempObj3;
						}
						break;
					}
						
					case 3:
					{
						try
						{
							// An unreadable algorithm becomes 0 and is rejected by the check that
							// follows.
							algorithm = _self.GetIntegerValue(_self.GetAttributeValue(V1, V, "Cryptographic Algorithm", 0));
						}
						catch (Exception)
						{
							algorithm = 0;
						}
						
						if (algorithm != 4)
						{
							_self.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be used for encryption", RequestOperation.UniqueID, null);
							return;
						}
						
						// The key is attached in the second phase, not here.
						U = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();
						break;
					}
						
					case 1:
					{
						try
						{
							// Same algorithm check as the previous case, for this object type.
							algorithm = _self.GetIntegerValue(_self.GetAttributeValue(V1, V, "Cryptographic Algorithm", 0));
						}
						catch (Exception)
						{
							algorithm = 0;
						}
						
						if (algorithm != 4)
						{
							_self.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be used for encryption", RequestOperation.UniqueID, null);
							return;
						}
						
						U = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();
						break;
					}
						
					// Any other object type cannot encrypt.
					default:
					{
						_self.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be used for encryption", RequestOperation.UniqueID, null);
						return;
					}
						
				}
			}
			
			// Second phase: attaches the key, runs the cipher, and in the finally block releases U
			// unless the saved list holds it.
			try
			{
				switch (UT)
				{
					case 2:
					{
						// The stored object must really be symmetric key material, whatever its
						// type attribute says.
						if (FStorage[V] is SBSymmetricCrypto.TElSymmetricKeyMaterial == false)
						{
							_self.FailureResponse(RequestOperation.Operation, 10, "Object type does not match type of cryptographic object provided", RequestOperation.UniqueID, null);
							return;
						}
						
						try
						{
							(U as SBSymmetricCrypto.TElSymmetricCrypto).KeyMaterial = FStorage[V] as SBSymmetricCrypto.TElSymmetricKeyMaterial;
							
							// Runs on continuations too, restoring the IV saved with the
							// operation.
							if (((defIV) != null ? (defIV).Length:0) > 0)
							{
								(U as SBSymmetricCrypto.TElSymmetricCrypto).KeyMaterial.IV = defIV;
							}
							
							// Init opens a multi-part operation. CCM is refused first; then a new
							// correlation value is made from a 10-character random string, and the
							// cipher is registered before InitializeEncryption.
							if (RequestOperation.InitIndicator)
							{
								if ((U as SBSymmetricCrypto.TElSymmetricCrypto).Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
								{
									_self.FailureResponse(RequestOperation.Operation, 8, "Multi-part encryption in CCM mode not supported", RequestOperation.UniqueID, null);
									return;
								}
								
								tmpIV = SBUtils.__Global.BytesOfString(SBRandom.__Global.SBRndString((int) 10));
								
								SavedIndex = FSavingEncryptList.Add(tmpIV, defIV, U);
								
								(U as SBSymmetricCrypto.TElSymmetricCrypto).InitializeEncryption();
							}
							
							if (((RequestOperation.Data) != null ? (RequestOperation.Data).Length:0) > 0)
							{
								// One-shot Encrypt is called twice, first with buff to learn the
								// size in O, then into output of that size. The result is trimmed
								// to the count actually written, and a count of 0 gives an empty
								// array.
								if (SavedIndex == -1)
								{
									O = 0;
									(U as SBSymmetricCrypto.TElSymmetricCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref buff, 0, ref O);
									SBUtils.__Global.SetLength(ref output, O);
									
									(U as SBSymmetricCrypto.TElSymmetricCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
									
									if (O > 0)
									{
										SBUtils.__Global.SetLength(ref output, O);
									}
									else
									{
										SBUtils.__Global.SetLength(ref output, 0);
									}
								}
								else
								{
									// Multi-part uses the same two-call pattern with
									// EncryptUpdate. The ciphertext is appended to the saved Datas
									// instead of being returned now.
									O = 0;
									(U as SBSymmetricCrypto.TElSymmetricCrypto).EncryptUpdate(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref buff, 0, ref O);
									SBUtils.__Global.SetLength(ref output, O);
									
									(U as SBSymmetricCrypto.TElSymmetricCrypto).EncryptUpdate(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
									SBUtils.__Global.SetLength(ref output, O);
									
									FSavingEncryptList.Datas[SavedIndex] = SBUtils.__Global.SBConcatArrays(FSavingEncryptList.Datas[SavedIndex], output);
								}
							}
							else
							{
								// An empty data field is allowed, so a Final request can carry no
								// new plaintext and still flush.
								output = SBUtils.__Global.EmptyArray();
							}
							
							// SavedIndex is never -1 here, because Final without a correlation
							// value was rejected and Init without CCM always registers an entry.
							// For example, Init with D1 stores E1 and returns correlation C; C
							// plus Final with D2 yields E1+E2+tail.
							if (RequestOperation.FinalIndicator)
							{
								O = 0;
								(U as SBSymmetricCrypto.TElSymmetricCrypto).FinalizeEncryption(ref buff, 0, ref O);
								
								if (O > 0)
								{
									SBUtils.__Global.SetLength(ref output, O);
									(U as SBSymmetricCrypto.TElSymmetricCrypto).FinalizeEncryption(ref output, 0, ref O);
									
									SBUtils.__Global.SetLength(ref output, O);
									
									// The whole ciphertext is returned at once: everything
									// collected so far followed by the finalization tail.
									output = SBUtils.__Global.SBConcatArrays(FSavingEncryptList.Datas[SavedIndex], output);
								}
								else
								{
									// With no tail, the collected bytes are copied out before
									// Remove drops the entry.
									output = SBUtils.__Global.CloneArray(FSavingEncryptList.Datas[SavedIndex]);
								}
								
								// Ends the multi-part operation, so its correlation value no
								// longer resolves.
								FSavingEncryptList.Remove(SavedIndex);
							}
						}
						catch (Exception ee)
						{
							var E = ee;
							_self.FailureResponse(RequestOperation.Operation, 10, E.Message, RequestOperation.UniqueID, null);
							return;
						}
						break;
					}
						
					case 3:
					{
						// The stored object must be public key material.
						if (FStorage[V] is SBPublicKeyCrypto.TElPublicKeyMaterial == false)
						{
							_self.FailureResponse(RequestOperation.Operation, 10, "Object type does not match type of cryptographic object provided", RequestOperation.UniqueID, null);
							return;
						}
						
						try
						{
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).KeyMaterial = FStorage[V] as SBPublicKeyCrypto.TElPublicKeyMaterial;
							
							// The key is attached before this check; because SavedIndex is -1, the
							// finally block still frees U.
							if (RequestOperation.InitIndicator)
							{
								_self.FailureResponse(RequestOperation.Operation, 8, "Multi-part encryption with public key not supported", RequestOperation.UniqueID, null);
								return;
							}
							
							// The first Encrypt call passes output while it is still null, only to
							// learn the needed length in O.
							O = 0;
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
							SBUtils.__Global.SetLength(ref output, O);
							
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
							
							SBUtils.__Global.SetLength(ref output, O);
						}
						catch (Exception ee)
						{
							var E = ee;
							_self.FailureResponse(RequestOperation.Operation, 10, E.Message, RequestOperation.UniqueID, null);
							return;
						}
						break;
					}
						
					case 1:
					{
						// This type takes FStorage[V].KeyMaterial with no type check, unlike the
						// case above.
						try
						{
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).KeyMaterial = FStorage[V].KeyMaterial;
							
							if (RequestOperation.InitIndicator)
							{
								_self.FailureResponse(RequestOperation.Operation, 8, "Multi-part encryption with public key not supported", RequestOperation.UniqueID, null);
								return;
							}
							
							O = 0;
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
							SBUtils.__Global.SetLength(ref output, O);
							
							(U as SBPublicKeyCrypto.TElRSAPublicKeyCrypto).Encrypt(RequestOperation.Data, 0, (RequestOperation.Data) != null ? (RequestOperation.Data).Length:0, ref output, 0, ref O);
							
							SBUtils.__Global.SetLength(ref output, O);
						}
						catch (Exception ee)
						{
							var E = ee;
							_self.FailureResponse(RequestOperation.Operation, 10, E.Message, RequestOperation.UniqueID, null);
							return;
						}
						break;
					}
						
					default:
					{
						_self.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be used for encryption", RequestOperation.UniqueID, null);
						return;
					}
						
				}
			}
			finally
			{
				// A cipher registered in FSavingEncryptList is not freed here, including on Final,
				// so it can outlive this request.
				if (SavedIndex == -1)
				{
					object TempObj4 = U;
					SBUtils.__Global.FreeAndNil(ref TempObj4);
					U = (SBCustomCrypto.TElCustomCrypto)TempObj4;
				}
			}
			
			// One-shot or Final responses carry the ciphertext and an empty correlation value.
			// Open multi-part steps return no data but a correlation value: the new one after
			// Init, or the echoed one on a continuation. IV is non-empty only when the server
			// generated it.
			if (SavedIndex == -1 || RequestOperation.FinalIndicator)
			{
				_self.Encrypt(0, S, output, IV, SBUtils.__Global.EmptyArray(), RequestOperation.UniqueID, null, null);
			}
			else
			{
				_self.Encrypt(0, S, SBUtils.__Global.EmptyArray(), IV, tmpIV, RequestOperation.UniqueID, null, null);
			}
			
			// Reached only after the response has been handed to Encrypt.
			Success = true;
		}
		
	}
}
