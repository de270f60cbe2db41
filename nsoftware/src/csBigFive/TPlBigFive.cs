/*
 * Declares a TPlTableCharset subclass that adds only naming data: a comma-separated alias list, a
 * category and a description. Its MetaClass holds one shared instance whose @new builds a fresh
 * TPlBigFive, and the static constructor hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csBigFive
{
    public class TPlBigFive : SBChSConvBase.TPlTableCharset
    {
        new public class MetaClass : SBChSConvBase.TPlTableCharset.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlBigFive.MetaClass Instance = new TPlBigFive.MetaClass();
            public override Object @new() { return new TPlBigFive(); }
        }

        static TPlBigFive()
        {
            SBChSConvBase.__Global.RegisterCharset(TPlBigFive.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "big5,csBig5,cn-big5,x-x-big5";
        }
        
        public override string GetCategory()
        {
            return "Chinese";
        }
        
        public override string GetDescription()
        {
            return "Chinese Traditional (Big5)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded; it will not follow a rename of the class.
            return "TPlBigFive";
        }
        
	    public TPlBigFive() : base()
	    {
	    }
    }
}
