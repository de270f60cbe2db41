/*
 * Adds a TPlTableCharset subclass whose code gives only naming strings: comma-separated aliases, a
 * category and a description. Its MetaClass is a single shared factory returning new TPlCP1131
 * objects from @new, and the static constructor hands it to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1131
{
    public class TPlCP1131 : SBChSConvBase.TPlTableCharset
    {
        new public class MetaClass : SBChSConvBase.TPlTableCharset.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1131.MetaClass Instance = new TPlCP1131.MetaClass();
            public override Object @new() { return new TPlCP1131(); }
        }

        static TPlCP1131()
        {
            // This runs on the first TPlCP1131 construction; accessing MetaClass.Instance does not
            // start it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1131.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm-1131,cp1131,ibm1131,1131";
        }
        
        public override string GetCategory()
        {
            return "Cyrillic";
        }
        
        public override string GetDescription()
        {
            return "Belarusian (IBM)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is fixed, so renaming the class requires changing it here.
            return "TPlCP1131";
        }
        
	    public TPlCP1131() : base()
	    {
	    }
    }
}
