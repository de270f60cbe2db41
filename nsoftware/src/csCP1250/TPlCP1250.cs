/*
 * Declares a TPlASCII subclass that supplies only naming data: aliases separated by commas with no
 * spaces, a category and a description. Its MetaClass keeps one shared instance whose @new creates
 * a TPlCP1250, and the static constructor passes that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1250
{
    public class TPlCP1250 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1250.MetaClass Instance = new TPlCP1250.MetaClass();
            public override Object @new() { return new TPlCP1250(); }
        }

        static TPlCP1250()
        {
            // This runs at the first construction of TPlCP1250; reading MetaClass.Instance alone
            // does not trigger it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1250.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1250,x-cp1250,cp1250,1250";
        }
        
        public override string GetCategory()
        {
            return "Central European";
        }
        
        public override string GetDescription()
        {
            return "Central European (Windows-1250)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and will not follow a class rename.
            return "TPlCP1250";
        }
        
	    public TPlCP1250() : base()
	    {
	    }
    }
}
