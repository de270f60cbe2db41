/*
 * Fetches a CRL over LDAP. GetCRL turns a distribution point into LDAP URLs and tries each in turn
 * with SearchURL. It loads the first usable revocation-list attribute, as DER first and then as
 * PEM. Every search reuses the single FLDAPSClient: SearchURL sets that client's Address and Port
 * for each URL, then binds, searches and unbinds. Errors on one URL move on to the next, unless
 * DefaultExceptionHandler returns true, which makes them rethrow.
 */
using System;
using SBX509;
using SBX509Ext;
using SBCertValidator;
using SBCRL;
using SBCRLStorage;
using SBStrUtils;
using SBUtils;
using SBConstants;
using System.IO;
using SBStringList;
using SBLDAPSClient;
using SBLDAPSCore;
using SBDumper;

namespace SBLDAPCRL
{
	/* Retrieves CRLs from the Internet using LDAP protocol */
	public class TElLDAPCRLRetriever : TElCustomCRLRetriever
	{
		/// <summary>
		/// One client serves every search, so each SearchURL call overwrites the host and port left
		/// by the previous call. It is exposed read-only through LDAPSClient.
		/// </summary>
		protected TElLDAPSClient FLDAPSClient;

		/// <summary>
		/// Holds base URLs that GetCRL joins with a location that does not start with LDAP. It is
		/// empty after construction, and while it stays empty such locations produce no URLs and
		/// GetCRL returns null.
		/// </summary>
		protected TElStringList FServerList;
		/// <summary>
		/// Holds an attribute name tried after the four standard revocation-list names. The empty
		/// string set in the constructor skips that lookup.
		/// </summary>
		protected string FCustomAttributeName;
		
		/// <summary>
		/// Returns null when Bind leaves the client inactive. Unbind runs even if Search throws,
		/// and the parsed URL and attribute array are released on every path.
		/// </summary>
		protected TElLDAPResponse SearchURL(string URL)
		{
			TElLDAPResponse Result;
			TElLDAPURL ParsedURL;
			string[] Attributes = null;
			int j;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "SearchURL", "URL: " + URL);
			}
			Result = null;
			ParsedURL = new TElLDAPURL(URL);
			try
			{
				FLDAPSClient.Address = ParsedURL.Host;
				FLDAPSClient.Port = (int)ParsedURL.Port;
				SBUtils.__Global.SetLength(ref Attributes, ParsedURL.Attributes.Count);
				for (j = 0; j <= ParsedURL.Attributes.Count - 1; j++)
					Attributes[j] = ParsedURL.Attributes[j];
				FLDAPSClient.Bind();
				try
				{
					if (FLDAPSClient.Active)
					{
						Result = FLDAPSClient.Search(ParsedURL.DN, ParsedURL.Scope, 
							ParsedURL.Filter, Attributes, false);
					}
				}
				finally
				{
					FLDAPSClient.Unbind();
				}
			}
			finally
			{
				object Obj = ParsedURL;
				SBUtils.__Global.FreeAndNil(ref Obj);
				SBUtils.__Global.ReleaseArray(ref Attributes);
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError && Result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "SearchURL", "Result Count: " + SBStrUtils.__Global.IntToStr(Result.Count));
			}

			return Result;
		}

		public TElLDAPCRLRetriever() : base()
		{
			FLDAPSClient = new TElLDAPSClient();
			FServerList = new TElStringList();
			FCustomAttributeName = "";
		}

		/// <summary>
		/// Frees the server list and LDAP client and releases the custom attribute name before the
		/// base teardown runs.
		/// </summary>
		public override void Destroy()
		{
			object Obj = FServerList;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FServerList = (TElStringList)Obj;
			Obj = FLDAPSClient;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FLDAPSClient = (TElLDAPSClient)Obj;
			SBUtils.__Global.ReleaseString(ref FCustomAttributeName);
			base.Destroy();
		}

		public override bool Supports(TSBGeneralName NameType, string Location)
		{
			bool Result;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "Supports", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "Supports", "Location: " + Location);
			}
			Result = ((NameType == TSBGeneralName.gnUniformResourceIdentifier) && (Location != null) 
				&& (Location.ToUpper().IndexOf("LDAP") == 0)) 
				|| (NameType == TSBGeneralName.gnDirectoryName);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "Supports", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
			}
			return Result;
		}

		public override TElAbstractCRL GetCRL(TElX509Certificate Certificate, 
			TElX509Certificate CACertificate, TSBGeneralName NameType, string Location)
		{
			TElAbstractCRL Result = null;
			TElLDAPResponse SearchResult;
			TElLDAPPartialAttribute A;
			int i, j;
			MemoryStream Stream;
			byte[] Value;
			TElStringList URLs;
			object Obj;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "GetCRL", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetriever", "GetCRL", "Location: " + Location);
			}
			// Other name types, or an empty location, return null without contacting any server.
			if (((NameType == TSBGeneralName.gnDirectoryName) || 
				(NameType == TSBGeneralName.gnUniformResourceIdentifier))
				&& !SBStrUtils.__Global.StringIsEmpty(Location))
			{
				try
				{
					URLs = new TElStringList();
					try
					{
						if (Location.ToUpper().IndexOf("LDAP") == 0)
							URLs.Add(Location);
						else
						{
							for (i = 0; i <= FServerList.Count - 1; i++)
								URLs.Add(dcx(FServerList[i], Location));
						}

						// URLs are tried in list order, and the first one that reaches a load
						// attempt ends the method.
						for (i = 0; i <= URLs.Count - 1; i++)
						{
							try
							{
								SearchResult = SearchURL(URLs[i]);
							}
							catch (Exception E)
							{
								if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
									throw;
								continue;
							}

							// Only a result of exactly one message with Code 100 is read; anything
							// else moves on to the next URL.
							if ((SearchResult != null) && (SearchResult.Count == 1) 
								&& (SearchResult[0].Code == 100))
							{
								try
								{
									// Names are tried in this order:
									// certificateRevocationList;binary,
									// authorityRevocationList;binary, authorityRevocationList,
									// certificateRevocationList, then FCustomAttributeName. The
									// first name found is used.
									A = ((TElLDAPSearchEntryMessage)(SearchResult[0])).get_ByType("certificateRevocationList;binary");
									if (A == null) 
										A = ((TElLDAPSearchEntryMessage)(SearchResult[0])).get_ByType("authorityRevocationList;binary");
									if (A == null) 
										A = ((TElLDAPSearchEntryMessage)(SearchResult[0])).get_ByType("authorityRevocationList");
									if (A == null) 
										A = ((TElLDAPSearchEntryMessage)(SearchResult[0])).get_ByType("certificateRevocationList");
									if (FCustomAttributeName != null && FCustomAttributeName.Length > 0 && A == null)
										A = ((TElLDAPSearchEntryMessage)(SearchResult[0])).get_ByType(FCustomAttributeName);
									// If the matched attribute has no values, the loop skips to
									// the next URL without trying the remaining names. The finally
									// block still frees SearchResult.
									if ((A == null) || (A.Count == 0)) 
										continue;
                                    // Only the first value of the attribute is parsed.
                                    Value = A[0].Value;
                                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
                                {
                                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPCRL",
                                        "TElLDAPCRLRetriever", "GetCRL", "Value:");
                                    SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPCRL",
                                        "TElLDAPCRLRetriever", "GetCRL", Value, 0, (Value != null)
                                        ? Value.Length : 0);
                                }


									Stream = new MemoryStream(Value);
									try
									{
										Result = new TElCertificateRevocationList();
										try
										{
											// A nonzero code from the DER load leads to a PEM
											// retry. If that also fails, Result is freed, and the
											// method still returns here without trying the
											// remaining URLs.
											j = ((TElCertificateRevocationList)Result).LoadFromStream(Stream, 0);
											if (j != 0)
											{
												// Rewinds the stream because the failed DER attempt
												// may have moved its position.
												Stream.Position = 0;
												j = ((TElCertificateRevocationList)Result).LoadFromStreamPEM(Stream, "", 0);
												if (j != 0)
												{
													Obj = Result;
													SBUtils.__Global.FreeAndNil(ref Obj);
													Result = (TElAbstractCRL)Obj;
												}
											}
											return Result;
										}
										catch (Exception E)
										{
											// A parse exception frees the partial CRL and lets the
											// loop continue with the next URL, unless the handler
											// asks for a rethrow.
											if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
												throw;
											Obj = Result;
											SBUtils.__Global.FreeAndNil(ref Obj);
											Result = (TElAbstractCRL)Obj;
										}
									}
									finally
									{
										Obj = Stream;
										SBUtils.__Global.FreeAndNil(ref Obj);
									}
								}
								finally
								{
									Obj = SearchResult;
									SBUtils.__Global.FreeAndNil(ref Obj);
								}
							}
						}

					}
					finally
					{
						Obj = URLs;
						SBUtils.__Global.FreeAndNil(ref Obj);
					}

				}
				catch (Exception E)
				{
					// Other errors, such as one raised while building URLs, are swallowed unless
					// the handler returns true. In that case the current Result is returned.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
			return Result;
		}

		public TElLDAPSClient LDAPSClient
		{
			get
			{
				return FLDAPSClient;
			}
		}

		private static string dcx(string Server, string Directory)	
		{
			string Result = "";
			if (Server != null && Server.Length > 0)
			{
				if (Server[Server.Length - 1] != '/')
					Server += '/'; 
				Result = Server + Directory;
			}
			return Result;
		}
		
	}

}
