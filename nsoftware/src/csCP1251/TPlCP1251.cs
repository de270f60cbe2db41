/*
 * Provides a TPlASCII-based charset whose own code holds only its alias list, category and
 * description. One MetaClass instance acts as the factory, returning a new TPlCP1251 from @new,
 * and the static constructor hands it to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1251
{
    public class TPlCP1251 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1251.MetaClass Instance = new TPlCP1251.MetaClass();
            public override Object @new() { return new TPlCP1251(); }
        }

        static TPlCP1251()
        {
            // This runs when the first TPlCP1251 is constructed; touching MetaClass.Instance does
            // not run it.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1251.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1251,x-cp1251,cp1251,1251";
        }
        
        public override string GetCategory()
        {
            return "Cyrillic";
        }
        
        public override string GetDescription()
        {
            return "Cyrillic (Windows-1251)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is fixed and must match the class name by hand.
            return "TPlCP1251";
        }
        
	    public TPlCP1251() : base()
	    {
	    }
    }
}
