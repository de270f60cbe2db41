/*
 * Keeps one process-wide registry of certificate retriever factories and picks one to fetch a
 * certificate from a given location. Factories register with the single
 * TElCertificateRetrieverManager that CertificateRetrieverManagerAddRef returns. A caller then
 * asks FindCertificateRetrieverByLocation for a retriever. That method walks the factories in
 * registration order and has the first one whose SupportsLocation accepts the name type and
 * location build a fresh retriever tied to the given validator. The retriever's
 * RetrieveCertificate then does the actual download.
 */
using System;

using Exception = System.Exception;

namespace SBCertRetriever
{
    /// <include file='SBCertRetriever.xml' path='TSBCustomCertificateRetriever_Methods/class[@name="TElCustomCertificateRetriever"]/doc/*'/>
    [SBTypes.PopulateAsyncMethods(true)]
    public abstract class TElCustomCertificateRetriever : SBBaseClasses.TSBControlBase
    {
        // Detects whether a retriever is able to download certs using a given URL
        public abstract bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI);

        // Tries to download a certificate using the given URL
        public abstract SBX509.TElX509Certificate RetrieveCertificate(SBX509.TElX509Certificate Certificate,
            SBX509Ext.TSBGeneralName NameType, string URL);


        /// <include file='SBCertRetriever.xml' path='TSBCustomCertificateRetriever_Methods/method[@name="Create1"]/doc/*'/>
        public TElCustomCertificateRetriever(SBBaseClasses.TSBComponentBase Owner)
        {
        }

        /// <include file='SBCertRetriever.xml' path='TSBCustomCertificateRetriever_Methods/method[@name="Create"]/doc/*'/>
        public TElCustomCertificateRetriever()
        : this((SBBaseClasses.TSBComponentBase)null)
        {
        }

        /// <include file='SBCertRetriever.xml' path='TSBCustomCertificateRetriever_Methods/method[@name="Destroy"]/doc/*'/>
        public override void Destroy()
        {
            base.Destroy();
        }
    }

    public class __Global
    {
        /// <summary>
        /// The global certificate retriever manager
        /// </summary>
        public static TElCertificateRetrieverManager CertificateRetrieverManagerAddRef()
        {
            // The unlocked check skips the lock once the manager exists. The second check under
            // the global lock stops two threads that both saw null from each creating a manager.
            if (G_CertificateRetrieverManager == null)
            {
                SBUtils.__Global.AcquireGlobalLock();
                try
                {
                    if (G_CertificateRetrieverManager == null)
                    {
                        G_CertificateRetrieverManager = new TElCertificateRetrieverManager();
                        SBUtils.__Global.RegisterGlobalObject(G_CertificateRetrieverManager);
                    }
                }
                finally
                {
                    SBUtils.__Global.ReleaseGlobalLock();
                }
            }

            return G_CertificateRetrieverManager;
        }

        public static void CertificateRetrieverManagerRelease()
        {
        }

        /// <summary>
        /// Null until the first CertificateRetrieverManagerAddRef call creates the manager.
        /// </summary>
        internal static TElCertificateRetrieverManager G_CertificateRetrieverManager = null;
    }

    /// <include file='SBCertRetriever.xml' path='TSBCertificateRetrieverManager_Methods/class[@name="TElCertificateRetrieverManager"]/doc/*'/>
    public class TElCertificateRetrieverManager : SBBaseClasses.TSBDisposableBase
    {
        /// <summary>
        /// Registered factories in registration order, which decides the winner when several accept
        /// the same location. It holds no duplicates, because RegisterCertificateRetrieverFactory
        /// checks IndexOf first.
        /// </summary>
        private SBLists.ArrayList FFactoryList;

        /// <include file='SBCertRetriever.xml' path='TSBCertificateRetrieverManager_Methods/method[@name="Create"]/doc/*'/>
        public TElCertificateRetrieverManager()
            : base()
        {
            FFactoryList = new SBLists.ArrayList();
        }

        /// <include file='SBCertRetriever.xml' path='TSBCertificateRetrieverManager_Methods/method[@name="Destroy"]/doc/*'/>
        public override void Destroy()
        {
            object Obj = FFactoryList;
            SBUtils.__Global.FreeAndNil(ref Obj);
            FFactoryList = (SBLists.ArrayList)Obj;

            base.Destroy();
        }

        /// <include file='SBCertRetriever.xml' path='TSBCertificateRetrieverManager_Methods/method[@name="FindCertificateRetrieverByLocation"]/doc/*'/>
        public TElCustomCertificateRetriever FindCertificateRetrieverByLocation(SBX509Ext.TSBGeneralName NameType, string Location, object Validator)
        {
            TElCustomCertificateRetriever Result;

            TElCustomCertificateRetrieverFactory Factory;
            int i;

            Result = null;

            // Loop idiom: __d1 starts at the last index and is raised to Count, so the do-while
            // visits indexes 0..Count-1. For example, Count 3 gives __d1 2, then 3, and visits 0,
            // 1, 2. With an empty list the if skips the body and the method returns null.
            int __d1 = FFactoryList.Count - 1;
            i = 0;

            if (i <= __d1)
            {
                __d1++;
                do
                {
                    Factory = FFactoryList[i] as TElCustomCertificateRetrieverFactory;

                    // The first factory that accepts the pair wins, and GetClientInstance builds a
                    // new retriever on every call, so each caller gets its own instance. When no
                    // factory accepts, Result stays null.
                    if (Factory.SupportsLocation(NameType, Location))
                    {
                        Result = Factory.GetClientInstance(Validator);
                        break;
                    }

                    i++;
                }
                while (!(i == __d1));
            }

            return Result;
        }

        /// <include file='SBCertRetriever.xml' path='TSBCertificateRetrieverManager_Methods/method[@name="RegisterCertificateRetrieverFactory"]/doc/*'/>
        public void RegisterCertificateRetrieverFactory(TElCustomCertificateRetrieverFactory Factory)
        {
            // Registering the same factory object twice leaves one entry. A different instance of
            // the same factory class is a separate object and is added again.
            if (FFactoryList.IndexOf(Factory) < 0)
                FFactoryList.Add(Factory);
        }
    }

    /// <include file='SBCertRetriever.xml' path='TSBCustomCertificateRetrieverFactory_Methods/class[@name="TElCustomCertificateRetrieverFactory"]/doc/*'/>
    public abstract class TElCustomCertificateRetrieverFactory
    {
        public abstract bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI);

        /// <summary>
        /// Builds a new retriever for one lookup. Validator is passed through untyped, so each
        /// factory decides whether and how to use it.
        /// </summary>
        public abstract TElCustomCertificateRetriever GetClientInstance(object Validator);
    }
}
