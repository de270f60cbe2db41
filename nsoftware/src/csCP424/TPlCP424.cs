/*
 * Declares a TPlTableCharset subclass whose code holds only naming strings: a comma-separated
 * alias list with no spaces, a category and a description. Its MetaClass keeps one shared instance
 * whose @new builds a fresh TPlCP424, and the static constructor passes that instance to
 * RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP424
{
    public class TPlCP424 : SBChSConvBase.TPlTableCharset
    {
        new public class MetaClass : SBChSConvBase.TPlTableCharset.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP424.MetaClass Instance = new TPlCP424.MetaClass();
            public override Object @new() { return new TPlCP424(); }
        }

        static TPlCP424()
        {
            // This runs when the first TPlCP424 is constructed; reading MetaClass.Instance does
            // not trigger it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP424.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "x-ebcdic-hebrew,ibm-424,cp424,ibm424,424,ebcdic-cp-he,csIBM424";
        }
        
        public override string GetCategory()
        {
            return "Hebrew";
        }
        
        public override string GetDescription()
        {
            return "IBM EBCDIC Israel (Hebrew)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and must be kept equal to the class name.
            return "TPlCP424";
        }
        
	    public TPlCP424() : base()
	    {
	    }
    }
}
