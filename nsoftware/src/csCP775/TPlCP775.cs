/*
 * Declares a TPlASCII-based charset that adds only naming strings: comma-separated aliases, a
 * category and a description. Its MetaClass keeps one shared instance whose @new creates a
 * TPlCP775, and the static constructor passes that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP775
{
    public class TPlCP775 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP775.MetaClass Instance = new TPlCP775.MetaClass();
            public override Object @new() { return new TPlCP775(); }
        }

        static TPlCP775()
        {
            // This runs when the first TPlCP775 is constructed; reading MetaClass.Instance alone
            // does not trigger it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP775.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "ibm775,ibm-775,cp775,csPC775Baltic,775";
        }
        
        public override string GetCategory()
        {
            return "Central European";
        }
        
        public override string GetDescription()
        {
            return "Baltic (IBM-775)";
        }
        
        public override string GetClassNameStr()
        {
            // This is a fixed literal that will not follow a rename of the class.
            return "TPlCP775";
        }
        
	    public TPlCP775() : base()
	    {
	    }
    }
}
