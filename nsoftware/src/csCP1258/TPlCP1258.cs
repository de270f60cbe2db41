/*
 * Supplies a charset built on TPlASCII whose own members return only its aliases, category and
 * description. A single MetaClass instance serves as the factory, returning a new TPlCP1258 from
 * @new, and the static constructor passes that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csCP1258
{
    public class TPlCP1258 : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlCP1258.MetaClass Instance = new TPlCP1258.MetaClass();
            public override Object @new() { return new TPlCP1258(); }
        }

        static TPlCP1258()
        {
            // This runs on the first TPlCP1258 construction; accessing MetaClass.Instance alone
            // leaves it unrun.
            SBChSConvBase.__Global.RegisterCharset(TPlCP1258.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "windows-1258,x-cp1258,cp1258,1258";
        }
        
        public override string GetCategory()
        {
            return "South-West Asian";
        }
        
        public override string GetDescription()
        {
            return "Vietnamese (Windows-1258)";
        }
        
        public override string GetClassNameStr()
        {
            // This is a fixed literal, so renaming the class means changing it here.
            return "TPlCP1258";
        }
        
	    public TPlCP1258() : base()
	    {
	    }
    }
}
