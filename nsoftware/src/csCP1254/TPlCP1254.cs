/*
 * Declares a TPlASCII-based charset that adds only naming data: aliases separated by commas with
 * no spaces, a category and a description. Its MetaClass keeps one instance whose @new returns a
 * fresh TPlCP1254, and the static constructor passes that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1254
{
    public class TPlCP1254 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1254.MetaClass Instance = new TPlCP1254.MetaClass();
            public override Object @new() { return new TPlCP1254(); }
        }

        static TPlCP1254()
        {
            // This runs on the first TPlCP1254 construction, not when MetaClass.Instance is only
            // accessed.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1254.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1254,x-cp1254,cp1254,1254";
        }
        
        public override string GetCategory()
        {
            return "South European";
        }
        
        public override string GetDescription()
        {
            return "Turkish (Windows-1254)";
        }
        
        public override string GetClassNameStr()
        {
            // This is a fixed literal that will not follow a rename of the class.
            return "TPlCP1254";
        }
        
	    public TPlCP1254() : base()
	    {
	    }
    }
}
