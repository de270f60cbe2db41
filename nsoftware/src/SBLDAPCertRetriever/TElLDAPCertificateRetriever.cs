/*
 * Fetches a certificate from an LDAP directory. RetrieveCertificate turns the location into one or
 * more LDAP URLs: a location starting with LDAP is used as is, while any other text, such as a
 * directory name, is appended to each entry of FServerList through ExpandURL. Each URL goes to
 * SearchURL, which points FLDAPSClient at the URL's host and port, binds, searches with the URL's
 * DN, scope, filter and attributes, and unbinds. The lookup ends at the first non-empty attribute
 * value, in a single-entry response, that loads as a certificate.
 */
using System;
using System.Linq;

using Exception = System.Exception;

namespace SBLDAPCertRetriever
{
    /// <include file='SBLDAPCertRetriever.xml' path='TElLDAPCertificateRetriever_Methods/class[@name="TElLDAPCertificateRetriever"]/doc/*'/>
    public class TElLDAPCertificateRetriever : SBCertRetriever.TElCustomCertificateRetriever
    {
        /// <summary>
        /// Owned by this retriever and freed in Destroy. SearchURL overwrites its Address and Port
        /// for every URL it searches.
        /// </summary>
        protected internal SBLDAPSClient.TElLDAPSClient FLDAPSClient;
        /// <summary>
        /// Server prefixes, used only when the location does not itself start with LDAP. ExpandURL
        /// joins each one with the location.
        /// </summary>
        protected internal SBStringList.TElStringList FServerList;

        /// <summary>
        /// Returns the search response, or null when the client is not Active after Bind.
        /// Exceptions from URL parsing, Bind or Search reach the caller, after the URL object and
        /// attribute array are released.
        /// </summary>
        protected internal SBLDAPSClient.TElLDAPResponse SearchURL(string URL)
        {
            SBLDAPSClient.TElLDAPURL LDAPURL = null;
            string[] AttributeArray = null;
            SBLDAPSClient.TElLDAPResponse LDAPResp = null;

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetriever", "SearchURL", "URL: " + URL);

            LDAPURL = new SBLDAPSClient.TElLDAPURL(URL);
            try
            {
                FLDAPSClient.Address = LDAPURL.Host;
                FLDAPSClient.Port = (int)LDAPURL.Port;
                // Copies the URL's attribute names into a plain array for Search. With no
                // attributes the loop is skipped and a zero-length array is passed.
                SBUtils.__Global.SetLength(ref AttributeArray, LDAPURL.Attributes.Count);

				int __d1 = LDAPURL.Attributes.Count - 1 ;
				int i = 0 ;
				
				if (i <= __d1)
                {
                    __d1 ++;
					
                    do
                    {
                        AttributeArray[i] = LDAPURL.Attributes[i];
                        i ++;
                    }
                    while (!(i == __d1));
                }

                // Bind sits before the try, so Unbind runs only after a bind call has returned.
                // Unbind is in finally, so it still runs when Search throws.
                FLDAPSClient.Bind();

                try
                {
                    // Search is skipped when Bind did not leave the client Active, and LDAPResp
                    // then stays null.
                    if (FLDAPSClient.Active)
                        LDAPResp = FLDAPSClient.Search(LDAPURL.DN, LDAPURL.Scope, LDAPURL.Filter, AttributeArray, false);
                }
                finally
                {
                    FLDAPSClient.Unbind();
                }
            }
            finally
            {
                object URLObj = LDAPURL;
                SBUtils.__Global.FreeAndNil(ref URLObj);
                LDAPURL = (SBLDAPSClient.TElLDAPURL)URLObj;
                SBUtils.__Global.ReleaseArray(ref AttributeArray);
            }

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone) && (LDAPResp != null))
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetriever", "SearchURL", "Result Count: " + SBStrUtils.__Global.IntToStr(LDAPResp.Count));

            return LDAPResp;
        }

        /// <include file='SBLDAPCertRetriever.xml' path='TElLDAPCertificateRetriever_Methods/method[@name="Create"]/doc/*'/>
        public TElLDAPCertificateRetriever()
            : base()
        {
            FLDAPSClient = new SBLDAPSClient.TElLDAPSClient();

            FServerList = new SBStringList.TElStringList();
        }

        /// <include file='SBLDAPCertRetriever.xml' path='TElLDAPCertificateRetriever_Methods/method[@name="Destroy"]/doc/*'/>
        public override void Destroy()
        {
            object Obj = FServerList;
            SBUtils.__Global.FreeAndNil(ref Obj);
            FServerList = (SBStringList.TElStringList)Obj;
            Obj = FLDAPSClient;
            SBUtils.__Global.FreeAndNil(ref Obj);
            FLDAPSClient = (SBLDAPSClient.TElLDAPSClient)Obj;

            base.Destroy();
        }


        public override bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetriever", "SupportsLocation", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetriever", "SupportsLocation", "URI: " + URI);
            }

            // Uses the same acceptance rule as the factory's SupportsLocation, so the retriever
            // and the factory agree on which locations they handle.
            bool Result = ((NameType == SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier && URI != null && URI.ToUpper().IndexOf("LDAP") == 0) ||
                NameType == SBX509Ext.TSBGeneralName.gnDirectoryName);

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone))
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetriever", "SupportsLocation", "Result: " + SBUtils.__Global.SBBoolToStr(Result));

            return Result;
        }


        private static string ExpandURL(string Server, string Directory)
        {
            string Result = "";

            if (Server != null && Server.Length > 0)
            {
                if ((Server)[Server.Length - 1] != '/')
                    Server = Server + "/";

                Result = Server + Directory;
            }

            return Result;
        }

        public override SBX509.TElX509Certificate RetrieveCertificate(SBX509.TElX509Certificate Certificate, SBX509Ext.TSBGeneralName NameType, string URL)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever", "TElLDAPCertificateRetriever",
                    "RetrieveCertificate", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever", "TElLDAPCertificateRetriever",
                    "RetrieveCertificate", "URL: " + URL);
            }

            SBLDAPSClient.TElLDAPResponse LDAPResp;
            SBLDAPSCore.TElLDAPPartialAttribute LDAPPartialAttr;
            byte[] PresentedValue;
            int i, j, k, l;
            SBX509.TElX509Certificate CRLObject = null;

            SBStringList.TElStringList URLs;
            SBLDAPSCore.TElLDAPSearchEntryMessage LDAPSE;

            // Only URI and directory-name locations with non-empty text are tried. Anything else
            // falls through and returns CRLObject, which is still null.
            if ((NameType == SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier ||
                NameType == SBX509Ext.TSBGeneralName.gnDirectoryName) && !SBStrUtils.__Global.StringIsEmpty(URL))
            {
                try
                {
                    URLs = new SBStringList.TElStringList();
                    try
                    {
                        // Same case-insensitive LDAP prefix test as SupportsLocation. A directory
                        // name such as "cn=CA,o=Org" fails it and takes the server-list branch.
                        if (URL.ToUpper().IndexOf("LDAP") == 0)
                        {
                            // URL points directly at our target, no need to do a complicated search
                            URLs.Add(URL);
                        }
                        else
                        {
                            // append the directory name to each known server
                            int __d18 = FServerList.Count - 1;
                            i = 0;
                            // With an empty FServerList no URL is produced, the search loop below
                            // does nothing, and the method returns null.
                            if (i <= __d18)
                            {
                                __d18 ++;
                                do
                                {
                                    URLs.Add(ExpandURL(FServerList[i], URL));
                                    i ++;
                                } while (!(i == __d18));
                            }
                        }

                        // search for our target
                        int __d23 = URLs.Count - 1;
                        // j walks URLs from 0 to Count-1 with the same raise-and-compare loop
                        // idiom, so URLs are tried in list order.
                        j = 0;
                        if (j <= __d23)
                        {
                            __d23 ++;
                            do
                            {
                                // search the URL
                                try
                                {
                                    LDAPResp = SearchURL(URLs[j]);
                                }
                                catch (Exception E)
                                {
                                    // A failing search is passed to DefaultExceptionHandler. When
                                    // that returns false, the error is dropped and the next URL is
                                    // tried.
                                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                                        throw;
                                    LDAPResp = null;
                                }

                                // Only a response holding exactly one message whose Code is 100 is
                                // examined, and that message is treated as a search entry. Any
                                // other response moves straight on to the next URL.
                                if (LDAPResp != null && LDAPResp.Count == 1 && LDAPResp[0].Code == 100)
                                {
                                    try
                                    {
                                        LDAPSE = LDAPResp[0] as SBLDAPSCore.TElLDAPSearchEntryMessage;

                                        int __d33 = LDAPSE.Count - 1;
                                        k = 0;
                                        if (k <= __d33)
                                        {
                                            __d33 ++;
                                            do
                                            {
                                                LDAPPartialAttr = LDAPSE[k];

                                                // Attributes are walked in entry order, and each
                                                // attribute's values in value order. Null or empty
                                                // attributes and values are skipped.
                                                if (LDAPPartialAttr != null && LDAPPartialAttr.Count != 0)
                                                {
                                                    int __d36 = LDAPPartialAttr.Count - 1;
                                                    l = 0;
                                                    if (l <= __d36)
                                                    {
                                                        __d36 ++;
                                                        do
                                                        {
                                                            PresentedValue = LDAPPartialAttr[l].Value;

                                                            if (PresentedValue != null && PresentedValue.Length != 0)
                                                            {
                                                                // Each non-empty value gets a new certificate
                                                                // object. The first one that loads is returned at
                                                                // once, and the enclosing finally blocks still free
                                                                // the response and the URL list.
                                                                CRLObject = new SBX509.TElX509Certificate();
                                                                try
                                                                {
                                                                    CRLObject.LoadFromBufferAuto(PresentedValue, 0, PresentedValue.Length, "");

                                                                    // At trace level, the raw value is dumped as binary
                                                                    // once it has loaded.
                                                                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
                                                                    {
                                                                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPCertRetriever",
                                                                            "TElLDAPCertificateRetriever", "RetrieveCertificate", "Result Value:");

                                                                        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPCertRetriever",
                                                                            "TElLDAPCertificateRetriever", "RetrieveCertificate", PresentedValue, 0, PresentedValue.Length);
                                                                    }

                                                                    return CRLObject;
                                                                }
                                                                catch (Exception E)
                                                                {
                                                                    // A value that fails to load is discarded through
                                                                    // FreeAndNil, unless DefaultExceptionHandler asks
                                                                    // for a rethrow, and scanning moves on to the next
                                                                    // value.
                                                                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                                                                        throw;

                                                                    object CertObj = CRLObject;
                                                                    SBUtils.__Global.FreeAndNil(ref CertObj);
                                                                    CRLObject = (SBX509.TElX509Certificate)CertObj;
                                                                }
                                                            }
                                                            l ++;
                                                        } while (!(l == __d36));
                                                    }
                                                }
                                                k ++;
                                            } while (!(k == __d33));
                                        }
                                    }
                                    finally
                                    {
                                        // The response is freed once its entry has been scanned,
                                        // whether or not a certificate was returned.
                                        object RespObj = LDAPResp;
                                        SBUtils.__Global.FreeAndNil(ref RespObj);
                                        LDAPResp = (SBLDAPSClient.TElLDAPResponse)RespObj;
                                    }
                                }
                                j ++;
                            } while (!(j == __d23));
                        }
                    }
                    finally
                    {
                        object ListObj = URLs;
                        SBUtils.__Global.FreeAndNil(ref ListObj);
                        URLs = (SBStringList.TElStringList)ListObj;
                    }
                }
                catch (Exception E)
                {
                    // Any error that DefaultExceptionHandler does not rethrow, including one from
                    // building the URL list, ends the lookup with CRLObject as it stands.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;
                }
            }

            // Reached only when no value loaded. CRLObject is null if no value was ever tried;
            // otherwise it is whatever FreeAndNil left after the last failed load.
            return CRLObject;
        }

        /// <summary>
        /// Exposes the retriever's own client, so callers can adjust its settings before calling
        /// RetrieveCertificate. The retriever keeps ownership and frees the client in Destroy.
        /// </summary>
        public SBLDAPSClient.TElLDAPSClient LDAPSClient { get {return FLDAPSClient;} }


    }
}
