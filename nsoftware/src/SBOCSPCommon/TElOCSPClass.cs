/*
 * Base component holding OCSP options: whether certificates are included, a requestor name, a
 * signing certificate storage and a certificate-needed event. The requestor name is created here
 * and freed in Destroy. The storage is only referenced and is dropped on Destroy, not freed.
 */
using SBUtils;
using SBX509Ext;
using SBCustomCertStorage;

namespace SBOCSPCommon
{
    /// <exclude/>
    public class TElOCSPClass : SBBaseClasses.TSBControlBase
    {
        protected bool FIncludeCertificates;
        protected TElGeneralName FRequestorName;
        protected TElCustomCertStorage FSigningCertStorage;
        protected TSBOCSPCertificateNeededEvent FOnCertificateNeeded;

        protected void SetSigningCertStorage(TElCustomCertStorage Value)
        {
            FSigningCertStorage = Value;
        }

        /// <summary>
        /// Owner is not used; the base constructor is called without it.
        /// </summary>
        public TElOCSPClass(SBBaseClasses.TSBComponentBase Owner) : base()
        {
            FRequestorName = new TElGeneralName();
        }

        public TElOCSPClass() : this(null)
        {
        }

        public override void Destroy()
        {
            object requestorName = FRequestorName;
            SBUtils.__Global.FreeAndNil(ref requestorName);
            FRequestorName = (TElGeneralName)requestorName;
            FSigningCertStorage = null;
            
            base.Destroy();
        }

        public bool IncludeCertificates
        {
            // Read-only here; only code that can reach the protected field sets it.
            get { return FIncludeCertificates; }
        }

        public TElCustomCertStorage SigningCertStorage
        {
            get { return FSigningCertStorage; }
            // Stores the reference only; the storage is neither copied nor freed by this object.
            set { this.SetSigningCertStorage(value); }
        }
    }
}
