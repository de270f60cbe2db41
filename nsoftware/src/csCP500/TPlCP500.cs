/*
 * Defines a charset built on TPlTableCharset that contributes only naming data: aliases separated
 * by commas without spaces, a category and a description. Its singleton MetaClass returns new
 * TPlCP500 objects from @new, and the static constructor passes that singleton to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP500
{
    public class TPlCP500 : SBChSConvBase.TPlTableCharset
    {
        new public class MetaClass : SBChSConvBase.TPlTableCharset.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP500.MetaClass Instance = new TPlCP500.MetaClass();
            public override Object @new() { return new TPlCP500(); }
        }

        static TPlCP500()
        {
            // This runs when the first TPlCP500 is created; touching MetaClass.Instance alone does
            // not run it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP500.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm500,ebcdic-cp-be,ebcdic-cp-ch,ibm-500,cp500,csIBM500,500";
        }
        
        public override string GetCategory()
        {
            return "Central European";
        }
        
        public override string GetDescription()
        {
            return "IBM EBCDIC (International) (IBM-500)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is fixed, so a class rename must update it by hand.
            return "TPlCP500";
        }
        
	    public TPlCP500() : base()
	    {
	    }
    }
}
