/*
 * Defines a TPlASCII subclass supplying only naming strings: comma-separated aliases, a category
 * and a description. Its MetaClass is one shared factory whose @new returns a new TPlCP1256, and
 * the static constructor passes that factory to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1256
{
    public class TPlCP1256 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1256.MetaClass Instance = new TPlCP1256.MetaClass();
            public override Object @new() { return new TPlCP1256(); }
        }

        static TPlCP1256()
        {
            // This runs on the first construction of TPlCP1256; reading MetaClass.Instance alone
            // does not run it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1256.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1256,x-cp1256,cp1256,1256";
        }
        
        public override string GetCategory()
        {
            return "Arabic";
        }
        
        public override string GetDescription()
        {
            return "Arabic (Windows-1256)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is fixed and must match the class name by hand.
            return "TPlCP1256";
        }
        
	    public TPlCP1256() : base()
	    {
	    }
    }
}
