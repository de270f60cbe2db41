/*
 * Supplies a TPlASCII subclass whose members return only its aliases, category and description. A
 * single shared MetaClass instance builds new TPlCP1253 objects via @new, and the static
 * constructor hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1253
{
    public class TPlCP1253 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1253.MetaClass Instance = new TPlCP1253.MetaClass();
            public override Object @new() { return new TPlCP1253(); }
        }

        static TPlCP1253()
        {
            // This runs when the first TPlCP1253 is created; reading MetaClass.Instance alone
            // leaves it unrun.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1253.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1253,x-cp1253,cp1253,1253";
        }
        
        public override string GetCategory()
        {
            return "South European";
        }
        
        public override string GetDescription()
        {
            return "Greek (Windows-1253)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and must be kept equal to the class name.
            return "TPlCP1253";
        }
        
	    public TPlCP1253() : base()
	    {
	    }
    }
}
