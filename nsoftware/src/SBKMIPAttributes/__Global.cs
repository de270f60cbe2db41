/*
 * Writes diagnostic dumps of KMIP attributes and cryptographic parameter sets through the shared
 * global dumper, and defines the KMIP Name attribute, which converts itself to and from KMIP node
 * trees. Both dump routines do nothing unless a global dumper exists and its own level is not
 * ddlEmpty. A null argument produces a single NULL line. The attribute dump first writes the
 * fields common to every attribute, then picks one type-specific block by testing the runtime type
 * in a fixed order. The Name attribute is reset by Clear, filled by LoadFromNode or Assign,
 * checked by IsSet, and written back by SaveToNode, which refuses to run on an incomplete value.
 */
using System;
using SBUtils;
using SBConstants;
using SBStrUtils;
using SBArrayList;
using SBKMIPConstants;
using SBKMIPCommon;
using SBKMIPEncodingCommon;
using SBASN1Tree;
using SBASN1;
using SBASN1Template;
using SBAsymmetricKeyMaterial;
using SBCryptoProvider;
using SBDumper;


namespace SBKMIPAttributes
{
	/// <summary>
	/// Static helpers only; nothing here keeps state, and all output goes through
	/// SBDumper.__Global.Dumper.
	/// </summary>
	public class __Global {
		/// <summary>
		/// Dumps one attribute as text lines tagged with the caller's package, module, class and
		/// method names, which are passed through to every WriteString and WriteBinary call
		/// unchanged.
		/// </summary>
		public static void DumperKMIPAttribute(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPAttribute KMIPAttribute)
		{
			// The gate checks the global dumper's own Level, not the Level argument, so a
			// caller-supplied level cannot force output when the dumper is set to ddlEmpty.
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == TSBDumperDetailLevel.ddlEmpty))
			{
				if (KMIPAttribute != null)
				{
					// These four lines are written for every non-null attribute, including ones
					// that fall through to the unknown-type line, so the name, index and flags
					// always appear before any value.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Name: " + KMIPAttribute.Name);
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Index: " + SBStrUtils.__Global.IntToStr(KMIPAttribute.Index));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "ReadOnly: " + SBUtils.__Global.SBBoolToStr(KMIPAttribute.ReadOnly));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Multiple: " + SBUtils.__Global.SBBoolToStr(KMIPAttribute.Multiple));
					// This is an if/else chain, so only the first matching `is` test runs; a type
					// derived from one tested earlier would be reported by that earlier branch and
					// would lose its own fields.
					if (KMIPAttribute is TElKMIPCommonAttribute)
					{
						// Value is appended with plain string concatenation, with no IntToStr
						// conversion as in the integer branches.
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + (KMIPAttribute as TElKMIPCommonAttribute).Value);
					}
					else
						if (KMIPAttribute is TElKMIPStringAttribute)
						{
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + (KMIPAttribute as TElKMIPStringAttribute).Value);
						}
						else
							if (KMIPAttribute is TElKMIPNameAttribute)
							{
								// The name type is printed as its raw integer code, not a label,
								// as are the other enumerated fields below.
								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPNameAttribute).NameType));
								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + (KMIPAttribute as TElKMIPNameAttribute).NameValue);
							}
							else
								if (KMIPAttribute is TElKMIPIntegerAttribute)
								{
									SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPIntegerAttribute).Value));
								}
								else
									if (KMIPAttribute is TElKMIPCryptographicParametersAttribute)
									{
										// The same thirteen fields are written in the same order
										// by DumperKMIPCryptographicParameters, so changes to one
										// list usually need the same change in the other.
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Block Cipher Mode: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).BlockCipherMode));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Padding Method: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).PaddingMethod));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Hashing Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).HashingAlgorithm));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Role Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).KeyRoleType));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Digital Signature Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).DigitalSignatureAlgorithm));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).CryptographicAlgorithm));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Random IV: " + SBUtils.__Global.SBBoolToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).RandomIV));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "IV Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).IVLength));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Tag Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).TagLength));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Fixed Field Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).FixedFieldLength));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Invocation Field Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).InvocationFieldLength));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Counter Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).CounterLength));
										SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Initial Counter Value: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicParametersAttribute).InitialCounterValue));
									}
									else
										if (KMIPAttribute is TElKMIPCryptographicDomainParametersAttribute)
										{
											SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicDomainParametersAttribute).QLength));
											SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Recommended Curve: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPCryptographicDomainParametersAttribute).RecommendedCurve));
										}
										else
											if (KMIPAttribute is TElKMIPX509CertificateIdentifierAttribute)
											{
												// Binary fields get a caption line of their own,
												// followed by the bytes written by WriteBinary.
												SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Issuer Distinguished Name:");
												// The length argument is computed inline: a null
												// byte array gives length 0 instead of a
												// dereference, so WriteBinary is called with offset
												// 0 and count 0 for a missing field.
												SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).IssuerDistinguishedName, 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).IssuerDistinguishedName) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).IssuerDistinguishedName)).Length));
												SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Certificate Serial Number:");
												SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).CertificateSerialNumber, 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).CertificateSerialNumber) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateIdentifierAttribute).CertificateSerialNumber)).Length));
											}
											else
												if (KMIPAttribute is TElKMIPX509CertificateSubjectAttribute)
												{
													SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Subject Distinguished Name:");
													SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName, 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName)).Length));
													// Counted loop: the bound starts as count minus one,
													// the body is skipped when that is below zero, and
													// otherwise the bound is raised back to count and
													// the do/while stops when i1 reaches it. With 3
													// alternative names, direction31 is 2, then 3, and
													// indices 0, 1 and 2 are dumped; with 0 names
													// nothing is written.
													int direction31 = (KMIPAttribute as TElKMIPX509CertificateSubjectAttribute).SubjectAlternativeNameCount - 1;
													int i1 = 0;
													if (i1 <= direction31)
													{
														direction31++;
														do
														{
															SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Subject Alternative Name:");
															// The attribute's indexer supplies each alternative
															// name, cast to byte[] for the same null-safe length
															// check used on the single-value fields.
															SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateSubjectAttribute)[i1], 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateSubjectAttribute)[i1]) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateSubjectAttribute)[i1])).Length));
															i1++;}
														while (!(i1 == direction31));
													}
												}
												else
													if (KMIPAttribute is TElKMIPX509CertificateIssuerAttribute)
													{
														SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Issuer Distinguished Name:");
														SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateIssuerAttribute).IssuerDistinguishedName, 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateIssuerAttribute).IssuerDistinguishedName) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateIssuerAttribute).IssuerDistinguishedName)).Length));
														// Same loop as the subject branch, driven by
														// IssuerAlternativeNameCount; each name gets its own
														// caption line.
														int direction32 = (KMIPAttribute as TElKMIPX509CertificateIssuerAttribute).IssuerAlternativeNameCount - 1;
														int i1 = 0;
														if (i1 <= direction32)
														{
															direction32++;
															do
															{
																SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Issuer Alternative Name:");
																SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPX509CertificateIssuerAttribute)[i1], 0, (((byte[])((KMIPAttribute as TElKMIPX509CertificateIssuerAttribute)[i1]) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPX509CertificateIssuerAttribute)[i1])).Length));
																i1++;}
															while (!(i1 == direction32));
														}
													}
													else
														if (KMIPAttribute is TElKMIPDigestAttribute)
														{
															// The digest block writes the hashing algorithm,
															// then the digest bytes, then the key format type,
															// in that order.
															SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Hashing Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPDigestAttribute).HashingAlgorithm));
															SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Digest Value:");
															SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPAttribute as TElKMIPDigestAttribute).DigestValue, 0, (((byte[])((KMIPAttribute as TElKMIPDigestAttribute).DigestValue) == null) ? 0 : ((byte[])((KMIPAttribute as TElKMIPDigestAttribute).DigestValue)).Length));
															SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Format Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPDigestAttribute).KeyFormatType));
														}
														else
															if (KMIPAttribute is TElKMIPUsageLimitsAttribute)
															{
																// The three usage-limit numbers are printed as
																// integers through IntToStr.
																SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Usage Limits Total: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPUsageLimitsAttribute).ULTotal));
																SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Usage Limits Count: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPUsageLimitsAttribute).ULCount));
																SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Usage Limits Unit: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPUsageLimitsAttribute).ULUnit));
															}
															else
																if (KMIPAttribute is TElKMIPDateTimeAttribute)
																{
																	// The date value goes through DateTimeToString, so
																	// its text form depends on that helper, not on the
																	// dumper.
																	SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + SBUtils.__Global.DateTimeToString((KMIPAttribute as TElKMIPDateTimeAttribute).Value));
																}
																else
																	if (KMIPAttribute is TElKMIPRevocationReasonAttribute)
																	{
																		// The reason code is printed as a number and the
																		// message is appended as a string.
																		SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Revocation Reason Code: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRevocationReasonAttribute).ReasonCode));
																		SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Revocation Message: " + (KMIPAttribute as TElKMIPRevocationReasonAttribute).Message);
																	}
																	else
																		if (KMIPAttribute is TElKMIPBooleanAttribute)
																		{
																			SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + SBUtils.__Global.SBBoolToStr((KMIPAttribute as TElKMIPBooleanAttribute).Value));
																		}
																		else
																			if (KMIPAttribute is TElKMIPLinkAttribute)
																			{
																				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Link Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPLinkAttribute).LinkType));
																				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Identifier: " + (KMIPAttribute as TElKMIPLinkAttribute).ObjectIdentifier);
																			}
																			else
																				if (KMIPAttribute is TElKMIPApplicationSpecificInformationAttribute)
																				{
																					// Namespace and data are both appended directly as
																					// strings.
																					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Application Namespace: " + (KMIPAttribute as TElKMIPApplicationSpecificInformationAttribute).ApplicationNamespace);
																					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Application Data: " + (KMIPAttribute as TElKMIPApplicationSpecificInformationAttribute).ApplicationData);
																				}
																				else
																					if (KMIPAttribute is TElKMIPAlternativeNameAttribute)
																					{
																						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPAlternativeNameAttribute).NameType));
																						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + (KMIPAttribute as TElKMIPAlternativeNameAttribute).NameValue);
																					}
																					else
																						if (KMIPAttribute is TElKMIPKeyValueLocationAttribute)
																						{
																							// The location type is numeric and the location
																							// value is appended as a string.
																							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Location Type: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPKeyValueLocationAttribute).LocationType));
																							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Location Value: " + (KMIPAttribute as TElKMIPKeyValueLocationAttribute).LocationValue);
																						}
																						else
																							if (KMIPAttribute is TElKMIPRNGParametersAttribute)
																							{
																								// Eight RNG fields follow; the last one is a boolean
																								// converted with SBBoolToStr and the rest go through
																								// IntToStr.
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "RNG Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).RNGAlgorithm));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).CryptographicAlgorithm));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Length: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).CryptographicLength));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Hashing Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).HashingAlgorithm));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "DRBG Algorithm: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).DRBGAlgorithm));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Recommended Curve: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).RecommendedCurve));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "FIPS186 Variation: " + SBStrUtils.__Global.IntToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).FIPS186Variation));
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PredictionResistance: " + SBUtils.__Global.SBBoolToStr((KMIPAttribute as TElKMIPRNGParametersAttribute).PredictionResistance));
																							}
																							else
																							{
																								// Any attribute type not matched above still gets
																								// its common fields from the top of the method plus
																								// this one fixed line.
																								SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Unknowm type of Attribute");
																							}


				}
				else
				{
					// A null attribute yields only this line; no common fields are attempted.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Attribute: NULL");
				}
			}
		}
		
		/// <summary>
		/// Standalone dump of a parameters object, using the same gate and null handling as
		/// DumperKMIPAttribute but starting with a heading line.
		/// </summary>
		public static void DumperKMIPCryptographicParameters(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPCryptographicParameters CryptographicParameters)
		{
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == TSBDumperDetailLevel.ddlEmpty))
			{
				if (CryptographicParameters != null)
				{
					// The heading is written only for non-null input; the null case writes its own
					// combined line instead.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Parameters:");
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Block Cipher Mode: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.BlockCipherMode));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Padding Method: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.PaddingMethod));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Hashing Algorithm: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.HashingAlgorithm));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Role Type: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.KeyRoleType));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Digital Signature Algorithm: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.DigitalSignatureAlgorithm));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Algorithm: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.CryptographicAlgorithm));
			        // Random IV is the only boolean in this list, so it uses SBBoolToStr where the
			        // other fields use IntToStr.
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Random IV: " + SBUtils.__Global.SBBoolToStr(CryptographicParameters.RandomIV));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "IV Length: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.IVLength));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Tag Length: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.TagLength));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Fixed Field Length: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.FixedFieldLength));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Invocation Field Length: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.InvocationFieldLength));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Counter Length: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.CounterLength));
			        SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Initial Counter Value: " + SBStrUtils.__Global.IntToStr(CryptographicParameters.InitialCounterValue));
				}
				else
				{
					// Like the attribute dump, null input produces one line rather than an
					// exception.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Parameters: NULL");
				}
			}

		}
	}
	
	/// <summary>
	/// KMIP Name attribute: a string value plus an integer name type, stored as a two-field
	/// structure under the attribute value tag.
	/// </summary>
	public class TElKMIPNameAttribute : TElKMIPAttribute
	{
		/// <summary>
		/// Empty string after Clear; a non-empty value is one of the conditions IsSet checks.
		/// </summary>
		protected internal string FNameValue;
		/// <summary>
		/// 0 after Clear; only SetNameType can load it from a node, and it accepts just 1 or 2.
		/// </summary>
		protected internal int FNameType;
		
		/// <summary>
		/// Accepts only 1 and 2; any other code, such as 0 or 3, throws EElKMIPError and leaves
		/// FNameType unchanged.
		/// </summary>
		protected internal void SetNameType(int Value)
		{
			if (Value >= 1 && Value <= 2)
				FNameType = Value;
			else
				throw new EElKMIPError("Unknown Name Type");
		}
		
		/// <summary>
		/// Runs base.Clear first, then empties both fields, so IsSet reports false until a value
		/// and type are supplied again.
		/// </summary>
		protected internal override void Clear()
		{
			base.Clear();
			FNameType = 0;
			FNameValue = "";
		}
		
		/// <summary>
		/// Clear runs before FName and FMultiple are assigned, so the name "Name" and Multiple =
		/// true are set on top of the reset state.
		/// </summary>
		public TElKMIPNameAttribute() 
			: base()
		{
			Clear();
			FName = "Name";
			FMultiple = true;
		}
		
		/// <summary>
		/// True only when the base attribute is set, the value is non-empty, and the type is above
		/// zero; after Clear both of the last two conditions fail.
		/// </summary>
		public override bool IsSet()
		{
			bool result = base.IsSet() && ((FNameValue != "") && (FNameType > 0));
			return result;
		}
		
		/// <summary>
		/// Writes the base attribute fields, then a value child holding the name value and name
		/// type; this order is part of the node layout LoadFromNode reads.
		/// </summary>
		public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
		{
			// Checked before anything is written, so a failed save leaves ANode untouched.
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}
			base.SaveToNode(ANode, SaveIndex);
			// AddChildNode returns the new child's index, which is then used to reach that child
			// and add the two fields under it.
			int ValueIndex = ANode.AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE));
			// The string and integer fields are created with different second arguments (7 and 5),
			// which choose how each node's value is stored.
			ANode[ValueIndex].AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_NAME_VALUE, 7, FNameValue));
			ANode[ValueIndex].AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_NAME_TYPE, 5, FNameType));
		}
		
		/// <summary>
		/// Reads an attribute node back into this object and throws EElKMIPError if the tag is
		/// wrong, the value child is missing, the name type is out of range, or the result is
		/// incomplete.
		/// </summary>
		public override void LoadFromNode(TElKMIPNode ANode)
		{
			// The tag is checked before Clear, so a wrong tag throws and leaves the current
			// contents in place.
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
			{
				// Clearing first keeps a value or type left over from an earlier load or Assign
				// from surviving when the new node lacks that field.
				Clear();
				// LoadFromBaseNode reads the base fields and returns the index of the value child;
				// a negative result means there is none, and that case throws below.
				int I = LoadFromBaseNode(ANode);
				if (I >= 0)
				{
					int Value = 0;
					 TElKMIPNode ValueNode = ANode[I];
					int direction9 = ValueNode.ChildNodesCount - 1;
					int i1 = 0;
					// Same counted-loop pattern as in the dump routines: no children means no
					// iterations, and the IsSet check below then throws.
					if (i1 <= direction9)
					{
						direction9++;
						do
						{
							// The two tag tests are separate ifs, not else-if, so each child is
							// checked against both tags; if a tag appears more than once, the last
							// occurrence wins.
							if (SBUtils.__Global.CompareContent(ValueNode[i1].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_NAME_VALUE))
							{
								FNameValue = ValueNode[i1].ValueAsString;
							}
							if (SBUtils.__Global.CompareContent(ValueNode[i1].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_NAME_TYPE))
							{
								Value = ValueNode[i1].ValueAsInteger;
								// An out-of-range type throws in the middle of the loop, leaving
								// the object partly filled from earlier children.
								SetNameType(Value);
							}
							i1++;}
						while (!(i1 == direction9));
					}
				}
				else
				{
					throw new EElKMIPError("Invalid Attribute");
				}
				// Catches a value child that lacked one of the two fields; for example, a node
				// with only a name value leaves FNameType at 0 and fails here.
				if (!IsSet())
				{
					throw new EElKMIPError("Invalid Attribute");
				}
			}
			else
			{
				throw new EElKMIPError("Wrong Tag Name");
			}
		}
		
		/// <summary>
		/// Copies from another Name attribute; any other attribute type throws before anything
		/// changes.
		/// </summary>
		public override void Assign(TElKMIPAttribute Source)
		{
			if (!(Source is TElKMIPNameAttribute))
			{
				throw new EElKMIPError("Invalid type cast");
			}
			// The base fields are copied first and the two name fields after; the type is copied
			// directly, without the 1-to-2 range check that SetNameType applies.
			base.Assign(Source);
			FNameValue = (Source as TElKMIPNameAttribute).NameValue;
			FNameType = (Source as TElKMIPNameAttribute).NameType;
		}
		
		/// <summary>
		/// Read-only; the value changes only through LoadFromNode, Assign or Clear.
		/// </summary>
		public string NameValue
		{
			get { return FNameValue; }
		}
		
		/// <summary>
		/// Read-only; it returns 0 until a type has been loaded or assigned.
		/// </summary>
		public int NameType
		{
			get { return FNameType; }
		}
	}
}
