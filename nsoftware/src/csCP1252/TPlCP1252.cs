/*
 * Defines a charset derived from TPlASCII that contributes only naming strings: comma-separated
 * aliases, a category and a description. Its singleton MetaClass creates new TPlCP1252 objects
 * through @new, and the static constructor passes that singleton to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1252
{
    public class TPlCP1252 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1252.MetaClass Instance = new TPlCP1252.MetaClass();
            public override Object @new() { return new TPlCP1252(); }
        }

        static TPlCP1252()
        {
            // This runs on the first construction of TPlCP1252, not on a plain read of
            // MetaClass.Instance.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1252.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1252,x-cp1252,cp1252,1252";
        }
        
        public override string GetCategory()
        {
            return "Western European";
        }
        
        public override string GetDescription()
        {
            return "Western European (Windows-1252)";
        }
        
        public override string GetClassNameStr()
        {
            // A hard-coded literal, so a class rename must update it here as well.
            return "TPlCP1252";
        }
        
	    public TPlCP1252() : base()
	    {
	    }
    }
}
