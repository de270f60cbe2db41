/*
 * Provides a charset derived from TPlASCII whose own code gives only its alias list, category and
 * description. A singleton MetaClass creates TPlCP1255 objects through @new, and the static
 * constructor hands that singleton to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1255
{
    public class TPlCP1255 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1255.MetaClass Instance = new TPlCP1255.MetaClass();
            public override Object @new() { return new TPlCP1255(); }
        }

        static TPlCP1255()
        {
            // This runs when the first TPlCP1255 is constructed; touching MetaClass.Instance does
            // not trigger it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1255.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1255,x-cp1255,cp1255,1255";
        }
        
        public override string GetCategory()
        {
            return "Hebrew";
        }
        
        public override string GetDescription()
        {
            return "Hebrew (Windows-1255)";
        }
        
        public override string GetClassNameStr()
        {
            // A hard-coded literal that must be updated by hand on a class rename.
            return "TPlCP1255";
        }
        
	    public TPlCP1255() : base()
	    {
	    }
    }
}
