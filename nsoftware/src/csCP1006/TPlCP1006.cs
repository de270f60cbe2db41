/*
 * Defines a TPlASCII-derived charset that contributes only its alias list, category and
 * description. One shared MetaClass instance creates new TPlCP1006 objects through @new, and the
 * static constructor passes that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1006
{
    public class TPlCP1006 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1006.MetaClass Instance = new TPlCP1006.MetaClass();
            public override Object @new() { return new TPlCP1006(); }
        }

        static TPlCP1006()
        {
            // Triggered by the first construction of TPlCP1006, not by reading MetaClass.Instance.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1006.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "x-ibm-1006,cp1006,ibm-1006,ibm1006,1006";
        }
        
        public override string GetCategory()
        {
            return "South-West Asian";
        }
        
        public override string GetDescription()
        {
            return "IBM AIX Pakistan (Urdu)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and must be kept equal to the class name by hand.
            return "TPlCP1006";
        }
        
	    public TPlCP1006() : base()
	    {
	    }
    }
}
