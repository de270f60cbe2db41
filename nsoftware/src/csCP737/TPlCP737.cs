/*
 * Supplies a TPlASCII subclass whose own code returns only its aliases, category and description.
 * A single MetaClass instance builds new TPlCP737 objects via @new, and the static constructor
 * hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP737
{
    public class TPlCP737 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP737.MetaClass Instance = new TPlCP737.MetaClass();
            public override Object @new() { return new TPlCP737(); }
        }

        static TPlCP737()
        {
            // This runs at the first TPlCP737 construction, not on a plain read of
            // MetaClass.Instance.
            SBChSConvBase.__Global.RegisterCharset(TPlCP737.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm737,ibm-737,cp737,737";
        }
        
        public override string GetCategory()
        {
            return "South European";
        }
        
        public override string GetDescription()
        {
            return "Greek (IBM-737)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and must match the class name by hand.
            return "TPlCP737";
        }
        
	    public TPlCP737() : base()
	    {
	    }
    }
}
