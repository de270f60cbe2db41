/*
 * Supplies a charset based on TPlASCII whose own members return only its aliases, category and
 * description. A singleton MetaClass builds new TPlCP1133 instances through @new, and the static
 * constructor passes that singleton to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1133
{
    public class TPlCP1133 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1133.MetaClass Instance = new TPlCP1133.MetaClass();
            public override Object @new() { return new TPlCP1133(); }
        }

        static TPlCP1133()
        {
            // This runs when the first TPlCP1133 is created, not when MetaClass.Instance is merely
            // read.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1133.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm-1133,cp1133,cp-1133,ibm1133,1133";
        }
        
        public override string GetCategory()
        {
            return "Southeast Asian";
        }
        
        public override string GetDescription()
        {
            return "ISO-8 Lao (IBM)";
        }
        
        public override string GetClassNameStr()
        {
            // A hard-coded literal that must be changed by hand if the class is renamed.
            return "TPlCP1133";
        }
        
	    public TPlCP1133() : base()
	    {
	    }
    }
}
