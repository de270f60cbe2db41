namespace SBHTTPCertRetriever
{
    public class __Global
    {
        internal static TElHTTPCertificateRetrieverFactory G_Factory = null;

        public static void RegisterHTTPCertificateRetrieverFactory()
        {
            TElHTTPCertificateRetrieverFactory Factory;

            Factory = DefaultHTTPCertificateRetrieverFactory();
            // Because the default factory is cached, repeated calls pass the same instance to the
            // manager each time.
            SBCertRetriever.__Global.CertificateRetrieverManagerAddRef().RegisterCertificateRetrieverFactory(Factory);
        }

        internal static TElHTTPCertificateRetrieverFactory DefaultHTTPCertificateRetrieverFactory()
        {
            // The factory is built only once and handed to RegisterGlobalObject; later calls
            // return that same object.
            if (G_Factory == null)
            {
                G_Factory = new TElHTTPCertificateRetrieverFactory();                
                SBUtils.__Global.RegisterGlobalObject(G_Factory);
            }

            return G_Factory;
        }
    }

    /// <include file='SBHTTPCertRetriever.xml' path='TElHTTPCertificateRetrieverFactory_Methods/class[@name="TElHTTPCertificateRetrieverFactory"]/doc/*'/>
    public class TElHTTPCertificateRetrieverFactory : SBCertRetriever.TElCustomCertificateRetrieverFactory
    {
        public override bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI)
        {
            // checks to see whether this retriever can process HTTP URLs
            bool Result = (SBStrUtils.__Global.StringStartsWith(URI, "http://", true) || SBStrUtils.__Global.StringStartsWith(URI, "https://", true));
            return Result;
        }

        public override SBCertRetriever.TElCustomCertificateRetriever GetClientInstance(object Validator)
        {
            SBCertRetriever.TElCustomCertificateRetriever Result;

            Result = new TElHTTPIntCertificateRetriever();
            (Result as TElHTTPIntCertificateRetriever).FValidator = Validator as SBCertValidator.TElX509CertificateValidator;
            return Result;
        }
    }
}
