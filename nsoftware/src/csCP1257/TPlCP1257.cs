/*
 * Declares a TPlASCII-based charset that contributes only naming data: aliases separated by commas
 * with no spaces, a category and a description. Its MetaClass holds one shared instance whose @new
 * creates a TPlCP1257, and the static constructor hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1257
{
    public class TPlCP1257 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1257.MetaClass Instance = new TPlCP1257.MetaClass();
            public override Object @new() { return new TPlCP1257(); }
        }

        static TPlCP1257()
        {
            // This runs when the first TPlCP1257 is created, not on a plain read of
            // MetaClass.Instance.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1257.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1257,x-cp1257,cp1257,1257";
        }
        
        public override string GetCategory()
        {
            return "Central European";
        }
        
        public override string GetDescription()
        {
            return "Baltic (Windows-1257)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and will not follow a class rename.
            return "TPlCP1257";
        }
        
	    public TPlCP1257() : base()
	    {
	    }
    }
}
