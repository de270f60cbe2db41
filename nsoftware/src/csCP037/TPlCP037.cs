/*
 * Provides a charset built on TPlTableCharset whose own code supplies only its names: aliases
 * separated by commas without spaces, a category and a description. The nested MetaClass is a
 * singleton factory whose @new returns a new TPlCP037, and the static constructor passes that
 * singleton to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP037
{
    public class TPlCP037 : SBChSConvBase.TPlTableCharset
    {
        new public class MetaClass : SBChSConvBase.TPlTableCharset.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP037.MetaClass Instance = new TPlCP037.MetaClass();
            public override Object @new() { return new TPlCP037(); }
        }

        static TPlCP037()
        {
            // This runs when the first TPlCP037 is constructed; touching MetaClass.Instance alone
            // leaves it unrun.
            SBChSConvBase.__Global.RegisterCharset(TPlCP037.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm037,ebcdic-cp-us,ebcdic-cp-ca,ebcdic-cp-wt,ebcdic-cp-nl,cp37,cp037,cpibm37,csIBM037,ccsid-37,ebdic-037,codepage037,037";
        }
        
        public override string GetCategory()
        {
            return "United States";
        }
        
        public override string GetDescription()
        {
            return "IBM US/Canada (IBM-037)";
        }
        
        public override string GetClassNameStr()
        {
            // This name is a fixed literal, so a class rename must update it.
            return "TPlCP037";
        }
        
	    public TPlCP037() : base()
	    {
	    }
    }
}
