/*
 * Provides a TPlASCII-derived charset that adds only its alias list, category and description. One
 * shared MetaClass instance creates new TPlCP437 objects through @new, and the static constructor
 * hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP437
{
    public class TPlCP437 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP437.MetaClass Instance = new TPlCP437.MetaClass();
            public override Object @new() { return new TPlCP437(); }
        }

        static TPlCP437()
        {
            // This runs on the first construction of TPlCP437, not when MetaClass.Instance is
            // merely read.
            SBChSConvBase.__Global.RegisterCharset(TPlCP437.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm437,ibm-437,cp437,cspc8,codepage437,csPC8CodePage437,437";
        }
        
        public override string GetCategory()
        {
            return "United States";
        }
        
        public override string GetDescription()
        {
            return "United States (IBM-437)";
        }
        
        public override string GetClassNameStr()
        {
            // A hard-coded literal that will not follow a rename of the class.
            return "TPlCP437";
        }
        
	    public TPlCP437() : base()
	    {
	    }
    }
}
