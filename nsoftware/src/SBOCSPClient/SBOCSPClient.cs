/*
 * Keeps one process-wide registry of OCSP client factories, plus helpers that build the hashes and
 * DER pieces of an OCSP certificate ID. OCSPClientManagerAddRef creates the shared
 * TElOCSPClientManager on first use under a global lock and registers it as a global object. Each
 * factory is added once, and FindOCSPClientByLocation asks them in registration order for a
 * client. The hash helpers turn an issuer name or a public key blob into bytes and feed them to a
 * TElHashFunction chosen by OID or algorithm id. The hasher is always freed in a finally block.
 */
using System;

using SBUtils;
using SBStrUtils;
using SBLists;
using SBX509;
using SBX509Ext;
using SBSocket;
using SBOCSPCommon;
using SBCustomCertStorage;
using SBConstants;
using SBASN1Tree;
using SBASN1;
using SBBaseClasses;
using SBHashFunction;

namespace SBOCSPClient
{
    /// <exclude/>
    public class TElOCSPClientManager : TSBDisposableBase
    {
        /// <summary>
        /// Holds factories in registration order; only RegisterOCSPClientFactory adds entries, and
        /// it skips duplicates.
        /// </summary>
        private ArrayList FFactoryList = null;

        public TElOCSPClientManager() : base()
        {
            this.FFactoryList = new ArrayList();
        }

        public override void Destroy()
        {
            // FreeAndNil takes an object by ref, so the list goes through a local and the result
            // is written back into the field.
            object factoryList = this.FFactoryList;
            SBUtils.__Global.FreeAndNil(ref factoryList);
            this.FFactoryList = (ArrayList)factoryList;
            base.Destroy();
        }

        /// <summary>
        /// Returns the client from the first registered factory whose SupportsLocation accepts
        /// Location, or null when the list is empty or no factory matches. Validator is passed on
        /// unchanged to GetClientInstance.
        /// </summary>
        public TElOCSPClient FindOCSPClientByLocation(string Location, object Validator)
        {

            TElOCSPClient result = null;
            int last = this.FFactoryList.Count - 1;
            int i = 0;
            if (i <= last)
            {
                // The loop runs i from 0 to Count-1: last becomes Count and the loop stops when i
                // reaches it. With 3 factories, last goes from 2 to 3 and i visits 0, 1 and 2.
                last++;
                do
                {
                    TElCustomOCSPClientFactory Factory = FFactoryList[i] as TElCustomOCSPClientFactory;

                    if (Factory.SupportsLocation(Location))
                    {
                        result = Factory.GetClientInstance(Validator);
                        break;
                    }
                    i++;
                } while (i != last);
            }
            
            return result;
        }

        public void RegisterOCSPClientFactory(TElCustomOCSPClientFactory Factory)
        {
            // ArrayList.IndexOf finds an already registered factory, so registering it again has
            // no effect.
            if (this.FFactoryList.IndexOf(Factory) < 0)
                this.FFactoryList.Add(Factory);
        }

    }


    public class __Global
    {
        internal static TElOCSPClientManager G_OCSPClientManager = null;

        /// <summary>
        /// Hashes the DER encoding of cert's issuer name with the hash named by Hash_OID.
        /// </summary>
        internal static byte[] issuerNameHash(TElX509Certificate cert, byte[] Hash_OID)
        {

            TElASN1ConstrainedTag rdnTag = TElASN1ConstrainedTag.CreateInstance();
            byte[] buff = null;
            cert.IssuerRDN.SaveToTag(rdnTag);
            int buffSize = 0;
            // The first call reports the needed size in buffSize; the buffer is then sized and the
            // second call writes the encoding.
            rdnTag.SaveToBuffer(ref buff, ref buffSize);
            SBUtils.__Global.SetLength(ref buff, buffSize);
            rdnTag.SaveToBuffer(ref buff, ref buffSize);
            SBUtils.__Global.SetLength(ref buff, buffSize);

            TElHashFunction hash = new TElHashFunction(Hash_OID);
            byte[] result;

            
            try
            {
                hash.Update(buff, 0, buffSize);
                result = hash.Finish();
            }
            finally
            {
                object hashObj = hash;
                SBUtils.__Global.FreeAndNil(ref hashObj);
            }
            // The buffer and tag are released only when hashing returns normally; the finally
            // block covers just the hasher.
            SBUtils.__Global.ReleaseArray(ref buff);

            object tagObj = rdnTag;
            SBUtils.__Global.FreeAndNil(ref tagObj);
            return result;
        }

        /// <summary>
        /// Hashes cert's public key blob with the hash named by Hash_OID; a null blob is hashed as
        /// zero bytes.
        /// </summary>
        internal static byte[] publicKeyHash(TElX509Certificate cert, byte[] Hash_OID)
        {


            byte[] key;
            cert.GetPublicKeyBlob(out key);

            TElHashFunction hash = new TElHashFunction(Hash_OID);
            byte[] result;
            
            try
            {
                hash.Update(key, 0, (key == null) ? 0 : key.Length);
                result = hash.Finish();
            }
            finally
            {
                object hashObj = hash;
                SBUtils.__Global.FreeAndNil(ref hashObj);
            }
            SBUtils.__Global.ReleaseArray(ref key);

            return result;
        }

        /// <summary>
        /// Builds SEQUENCE { OID, value }. A nonzero valueType wraps value in a primitive with that
        /// tag byte, while zero inserts value as already-encoded bytes.
        /// </summary>
        internal static byte[] WriteExtension(byte[] oid, byte[] value, int valueType)
        {

            byte[][] arr = null;
            SBUtils.__Global.SetLength(ref arr, 2);
            arr[0] = SBASN1.__Global.WriteOID(oid);
            if (valueType != 0)
            {
                arr[1] = SBASN1.__Global.WritePrimitive((byte)valueType, value);
            }
            else
            {
                arr[1] = value;
            }
            byte[] result = SBASN1.__Global.WriteArraySequence(arr);
            return result;
        }

        /// <summary>
        /// Builds an AlgorithmIdentifier: SEQUENCE { OID, NULL parameters }.
        /// </summary>
        internal static byte[] WriteHashAlgorithm(byte[] Hash_Oid)
        {
            byte[][] arr = null;
            SBUtils.__Global.SetLength(ref arr, 2);
            arr[0] = SBASN1.__Global.WriteOID(Hash_Oid);
            arr[1] = SBASN1.__Global.WriteNULL();
            byte[] result = SBASN1.__Global.WriteArraySequence(arr);
            return result;
        }

        internal static void InitializeOCSPClientManager()
        {
            SBUtils.__Global.AcquireGlobalLock();
            try
            {
                // The second null check inside the lock means two racing callers create only one
                // manager.
                if (G_OCSPClientManager == null)
                {
                    G_OCSPClientManager = new TElOCSPClientManager();
                    SBUtils.__Global.RegisterGlobalObject(G_OCSPClientManager);
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseGlobalLock();
            }
        }

        /// <summary>
        /// No count is kept; each call returns the same shared instance, creating it on the first
        /// call.
        /// </summary>
        public static TElOCSPClientManager OCSPClientManagerAddRef()
        {
            if (G_OCSPClientManager == null)
                InitializeOCSPClientManager();
            TElOCSPClientManager result = G_OCSPClientManager;

            return result;
        }

        public static void OCSPClientManagerRelease()
        {
        }

		/// <summary>
		/// Computes the two hashes of an OCSP CertID with DigestAlg. The name hash comes from
		/// Cert's issuer name, or from Issuer's subject name when Cert is null. The key hash comes
		/// from Issuer's public key blob. At least one of Cert and Issuer must be given.
		/// </summary>
		public static void GetOCSPCertID(TElX509Certificate Cert, TElX509Certificate Issuer, int DigestAlg, 
            ref byte[] aIssuerNameHash, ref byte[] IssuerKeyHash)
        {

            byte[] aBuffer = null;
            byte[] issuerKey = null;
            TElASN1ConstrainedTag subjTag = TElASN1ConstrainedTag.CreateInstance();
            try
            {
                if (Cert != null)
                    Cert.IssuerRDN.SaveToTag(subjTag);
                else
                    Issuer.SubjectRDN.SaveToTag(subjTag);
                int l = 0;
                // Same two-pass sizing as in issuerNameHash: the first call gets the length, the
                // second writes into the resized buffer.
                subjTag.SaveToBuffer(ref aBuffer, ref l);
                SBUtils.__Global.SetLength(ref aBuffer, l);
                subjTag.SaveToBuffer(ref aBuffer, ref l);
                SBUtils.__Global.SetLength(ref aBuffer, l);
            }
            finally
            {
                object tagObj = subjTag;
                SBUtils.__Global.FreeAndNil(ref tagObj);
            }

            if (Issuer != null)
            {
                int l = 0;
                Issuer.GetPublicKeyBlob(ref issuerKey, ref l);
                SBUtils.__Global.SetLength(ref issuerKey, l);
                Issuer.GetPublicKeyBlob(ref issuerKey, ref l);
                SBUtils.__Global.SetLength(ref issuerKey, l);
            }
            else
                SBUtils.__Global.SetLength(ref issuerKey, 0);

			TElHashFunction hashFunc = new TElHashFunction(DigestAlg);
            try
            {
                hashFunc.Update(aBuffer, 0, (aBuffer == null) ? 0 : aBuffer.Length);
                aIssuerNameHash = hashFunc.Finish();
                // Reset lets the same hasher compute the key hash next.
                hashFunc.Reset();
                // A missing Issuer or an empty key blob gives an empty IssuerKeyHash rather than
                // the hash of zero bytes.
                if ((issuerKey == null ? 0 : issuerKey.Length) > 0)
                {
                    hashFunc.Update(issuerKey, 0, (issuerKey == null) ? 0 : issuerKey.Length);
                    IssuerKeyHash = hashFunc.Finish();
                }
                else
                    IssuerKeyHash = SBUtils.__Global.EmptyArray();
            }
            finally
            {
                object hashObj = hashFunc;
                SBUtils.__Global.FreeAndNil(ref hashObj);
            }
        }
    }
}
